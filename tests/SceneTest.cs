using System.Collections.Generic;
using System.Linq;
using GameTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh scene "test", built by the example's builder.
public abstract class SceneTest
{
    protected GameManager gm;
    protected RoomManager rm;
    protected PlayerController pc;
    protected ShopManager shop;

    /// <summary>
    /// Tests share the Engine's static state, which is why parallel runs are disabled.
    /// </summary>
    protected SceneTest() => Fresh();

    protected void Fresh()
    {
        Engine.Reset();
        Engine.scenes["test"] = TestScene.Build;
        Engine.Load("test");
        Find();
    }

    protected void Find()
    {
        gm = One<GameManager>();
        rm = One<RoomManager>();
        pc = One<PlayerController>();
        shop = One<ShopManager>();
    }

    // The scene's enemy prefabs hold the credit and enemy shot prefabs.
    protected Enemy AnEnemy => gm.enemiesByLevel[0][0].GetComponent<Enemy>();

    /// <summary>
    /// Gives null when the scene has no such object.
    /// </summary>
    protected static T One<T>() => Object.FindObjectsOfType<T>().FirstOrDefault();
    protected static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == name);

    /// <summary>
    /// Gives the sprite names of the active cells only, row by row.
    /// </summary>
    protected List<string> MiniMap() => gm.miniMap.Cast<Transform>().SelectMany(row => row.Cast<Transform>())
        .Where(cell => cell.gameObject.activeSelf).Select(cell => cell.GetComponent<Image>().sprite.name).ToList();

    protected GameObject Spawn(Enemy.EnemyType type, float x, float y, float angle = 0)
    {
        // Prefabs come from level 1's list and are matched by the enum's name, so a name mismatch
        // throws.
        GameObject enemy = Object.Instantiate(gm.enemiesByLevel[1].enemies.First(e => e.name == type.ToString()), new Vector3(x, y, 0), Quaternion.Euler(0, 0, angle));
        // Spawned outside the manager, the enemy needs the room manager set by hand.
        enemy.GetComponent<Enemy>().rm = rm;
        return enemy;
    }

    // Starts the level, then puts it on a known 5x5 map: the start room (2, 2), an empty room above it,
    // a shop to its right and the end room below it with `enemies` enemies.
    protected Room KnownMap(int enemies = 2)
    {
        // The map is replaced only after the level's first frame has set up its own.
        Engine.Run(1);
        rm.currentMap = new Map(5);
        rm.currentMap.SetRoom(new Room(0, 0), 2, 2);
        rm.currentMap.SetRoom(new Room(0, 0), 2, 1);
        Room shopRoom = new Room(0, 0);
        shopRoom.SetShop(true, new System.Random());
        shopRoom.shopItems = new[] { 4, 0, 2 };
        rm.currentMap.SetRoom(shopRoom, 3, 2);
        rm.currentMap.SetRoom(new Room(0, 0) { isEnd = true, enemyCount = enemies, currentEnemyCount = enemies }, 2, 3);
        // Redraws the exits for the replaced map.
        rm.DisplayDirections();
        return shopRoom;
    }

    // Puts the ship just past the screen's edge, as if it flew there, and runs the frame that sees it leave.
    protected void Leave(float x, float y)
    {
        // A frame at the old position first, so the move reads as flying off screen.
        Engine.Run(1);
        pc.transform.position = new Vector3(x, y, 0);
        Engine.Run(1);
    }

    // Flies into the shop room on the right and touches the shop.
    protected void EnterShop()
    {
        Leave(9.5f, 0);
        // Just right of centre in the new room, where the shop is touched on the next frame.
        pc.transform.position = new Vector3(0.5f, 0, 0);
        Engine.Run(1);
    }
}
