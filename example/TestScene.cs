// Builds the scene "test" in code, as the Unity scene holds it: the objects the scripts' fields ask for,
// their events joined, prefabs kept inactive as templates, art as blank named sprites.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GameTypes;

/// <summary>
/// Build creates the managers first, then the hidden templates, the player and the HUD, and only
/// then fills the managers' fields and events, because each assignment needs its target object to
/// exist already. Templates are deactivated as they are made, which keeps them and their children
/// out of FindObjectsOfType and so out of the printed screen. The trishot template is the one
/// object kept in a static field rather than in a component's field.
/// </summary>
public static class TestScene
{
    /// <summary>
    /// These are layer numbers, used both as GameObject.layer and as masks built with 1 &lt;&lt;
    /// layer, which the Raycast stub tests bit by bit: PlayerLayer 8 gives mask 256.
    /// </summary>
    public const int PlayerLayer = 8, EnemyLayer = 9, EdgeLayer = 10, RoomLayer = 11;
    // The trishot projectile prefab: an asset that no scene object points at until it is given to the ship.
    public static GameObject trishotPrefab;

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent);
        // The position is set after parenting and taken as absolute coordinates, so a child made
        // at x = 0.3 under a parent at 0 sits 0.3 to its right.
        obj.transform.position = new Vector3(x, y, 0);
        return obj;
    }

    // A shown object: a sprite, and a trigger collider when it has a radius.
    static GameObject Body(string name, string tag, float radius, bool rigidbody, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject obj = Make(name, parent, x, y);
        obj.tag = tag;
        obj.AddComponent<SpriteRenderer>();
        if (radius > 0) obj.AddComponent<CircleCollider2D>().radius = radius;
        if (rigidbody) obj.AddComponent<Rigidbody2D>();
        return obj;
    }

    static GameObject Hidden(GameObject obj)
    {
        // Returning the same object lets a template be hidden inline as it is made; its children
        // stay active themselves but count as inactive through their parent.
        obj.SetActive(false);
        return obj;
    }

    static Projectile Shot(string name, string parentType, GameObject explosion, Transform parent = null, float x = 0)
    {
        // Every projectile is a 0.1 trigger circle with a rigidbody and lifeTime 2; parentType is
        // "Player" for the ship's shots and "Enemy" for the enemies' shots.
        Projectile shot = Body(name, "Projectile", 0.1f, true, parent, x).AddComponent<Projectile>();
        shot.lifeTime = 2;
        shot.parentType = parentType;
        shot.explosion = explosion;
        return shot;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static void Build()
    {
        Camera cam = Make("Main Camera").AddComponent<Camera>();
        cam.gameObject.AddComponent<Pixelate>().pixelationEffect = new Material { name = "Pixelation" };

        GameManager gm = Make("GameManager").AddComponent<GameManager>();
        GameObject room = Make("RoomManager");
        room.layer = RoomLayer;
        room.AddComponent<BoxCollider2D>();
        RoomManager rm = room.AddComponent<RoomManager>();
        ShopManager shopManager = Make("ShopManager").AddComponent<ShopManager>();
        InfoCarrier info = Make("InfoCarrier").AddComponent<InfoCarrier>();

        // Prefabs
        GameObject explosion = Hidden(Body("Explosion", "Untagged", 0, false));
        explosion.AddComponent<DestroyAfterTime>().delayTime = 0.5f;
        GameObject shot = Hidden(Shot("Shot", "Player", explosion).gameObject);
        Projectile trishot = Shot("Trishot", "Player", explosion);
        trishot.trishot = true;
        // The two side shots are children of the trishot at x = -0.3 and 0.3 and are not hidden
        // themselves: hiding the parent below hides all three, and only the parent has trishot
        // set.
        Shot("Shot", "Player", explosion, trishot.transform, -0.3f);
        Shot("Shot", "Player", explosion, trishot.transform, 0.3f);
        trishotPrefab = Hidden(trishot.gameObject);
        GameObject enemyShot = Hidden(Shot("EnemyShot", "Enemy", explosion).gameObject);
        GameObject credit = Hidden(Body("Credit", "Credit", 0.3f, false));
        var enemies = new Dictionary<Enemy.EnemyType, GameObject>();
        foreach (Enemy.EnemyType type in Enum.GetValues(typeof(Enemy.EnemyType)))
        {
            GameObject obj = Hidden(Body(type.ToString(), "Enemy", 0.4f, true));
            obj.layer = EnemyLayer;
            Enemy enemy = obj.AddComponent<Enemy>();
            enemy.type = type;
            // Only SuperTurret gets 2 health; all other types share every value set in this loop.
            enemy.health = type == Enemy.EnemyType.SuperTurret ? 2 : 1;
            enemy.credit = credit;
            // The masks are ignore = 1 << 8 = 256 (the player's layer) and edge = 1 << 10 = 1024
            // (the edge collider's layer).
            enemy.ignore = 1 << PlayerLayer;
            enemy.edge = 1 << EdgeLayer;
            enemy.speed = 4;
            enemy.rotationSpeed = 1;
            enemy.projectile = enemyShot;
            enemy.fireSpeed = 300;
            enemy.fireCooldown = 1;
            enemy.dashCooldown = 2;
            enemy.pushBack = 5;
            enemies[type] = obj;
        }

        // Player
        GameObject player = Body("Player", "Player", 0.4f, true);
        player.layer = PlayerLayer;
        PlayerController pc = player.AddComponent<PlayerController>();
        pc.gm = gm;
        pc.projectile = shot;
        pc.OnHealthChange.AddListener(gm.UpdateHealthUI);
        pc.speed = 10;
        pc.turnSpeed = 5;
        pc.maxSpeed = 10;
        pc.fireRate = 1;

        // Game manager, its HUD, minimap and end screen
        gm.player = player;
        gm.activeCam = cam;
        gm.info = info;
        gm.rm = rm;
        // There are four level entries; the largest size, 9, equals the 9 by 9 minimap grid built
        // below.
        gm.mapInfo = new List<MapInformation> {
            new MapInformation { size = 5, roomCount = 8, shopCount = 1 },
            new MapInformation { size = 5, roomCount = 10, shopCount = 2 },
            new MapInformation { size = 7, roomCount = 14, shopCount = 2 },
            new MapInformation { size = 9, roomCount = 20, shopCount = 3 } };
        // These are seven hidden spawn points on an ellipse with half-widths 5.5 and 3.5, at
        // angles of 0.3 + 0.9 times i radians. For example, i = 0 gives about (5.25, 1.03), and i
        // = 6, at 5.7 radians, gives about (4.59, -1.93). That is short of a full turn, so no two
        // points coincide.
        for (int i = 0; i < 7; i++)
            gm.positions.Add(Hidden(Body("Spawn", "Untagged", 0, false, null, 5.5f * MathF.Cos(i * 0.9f + 0.3f), 3.5f * MathF.Sin(i * 0.9f + 0.3f))));
        gm.enemiesByLevel = new List<EnemyList> { new EnemyList(), new EnemyList() };
        gm.enemiesByLevel[0].enemies.AddRange(new[] { enemies[Enemy.EnemyType.Turret], enemies[Enemy.EnemyType.Drone], enemies[Enemy.EnemyType.RamShip] });
        gm.enemiesByLevel[1].enemies.AddRange(enemies.Values);
        Transform hud = Make("HUD").transform;
        // Hull starts empty, so PrintScreen skips it until text is set; Credits starts with a
        // leading space.
        gm.playerHealth = Label("Hull", hud);
        gm.credits = Label("Credits", hud, " CREDITS: 0");
        gm.miniMap = Make("MiniMap", hud).transform;
        for (int y = 0; y < 9; y++)
        {
            Transform row = Make("Row", gm.miniMap).transform;
            for (int x = 0; x < 9; x++) Hidden(Make("Cell", row)).AddComponent<Image>();
        }
        // Click accepts Restart and Quit only while this is shown.
        gm.endScreen = Hidden(Make("EndScreen", hud));
        gm.scoreReadout = Label("Score", gm.endScreen.transform);
        gm.levelReadout = Label("Level", gm.endScreen.transform);
        gm.normalRoom = new Sprite { name = "Room" };
        gm.end = new Sprite { name = "End" };
        gm.playerPresent = new Sprite { name = "Player" };
        gm.shop = new Sprite { name = "Shop" };

        // Room manager: the screen's box, its edges, the guides, wormhole and shop
        GameObject edges = Make("Edges");
        edges.layer = EdgeLayer;
        rm.edges = edges.AddComponent<EdgeCollider2D>();
        // The edge collider has five points, all (0, 0) here. Every segment has zero length, so
        // CastPath skips each one and rays pass through the edges while they stay that way.
        rm.edges.points = new Vector2[5];
        rm.mainCamera = cam;
        rm.gm = gm;
        rm.player = player;
        // The guides sit 4.5 above and below and 8.4 right and left of the origin, in the order
        // up, right, down, left.
        rm.guides = new[] {
            Body("GuideUp", "Untagged", 0, false, null, 0, 4.5f), Body("GuideRight", "Untagged", 0, false, null, 8.4f, 0),
            Body("GuideDown", "Untagged", 0, false, null, 0, -4.5f), Body("GuideLeft", "Untagged", 0, false, null, -8.4f, 0) };
        rm.wormholeSpawn = Hidden(Body("WormholeSpawn", "Untagged", 0, false));
        rm.wormholeEnd = Hidden(Body("Wormhole", "Wormhole", 0.5f, false));
        rm.wormholeEnd.AddComponent<WormholeEnding>().gm = gm;
        rm.shop = Hidden(Body("Shop", "Shop", 0.6f, false));
        rm.shop.AddComponent<Shop>().shopManager = shopManager;
        rm.exemptTags.Add("Credit");
        rm.OnEnterShop.AddListener(shopManager.LoadShop);

        // Shop manager, its screen and items
        shopManager.shopScreen = Hidden(Make("ShopScreen", hud));
        for (int i = 0; i < 3; i++) shopManager.itemButtons.Add(Make("ItemButton", shopManager.shopScreen.transform).AddComponent<Image>());
        shopManager.infoSection = Make("InfoSection", shopManager.shopScreen.transform);
        shopManager.selectedItem = Label("SelectedItem", shopManager.infoSection.transform);
        // Click accepts Purchase only while this button, and so the shop screen above it, is
        // shown; its BUY label is printed along with the screen.
        shopManager.buyButton = Make("BuyButton", shopManager.infoSection.transform);
        Label("BuyLabel", shopManager.buyButton.transform, "BUY");
        string[] names = { "Hull Patch", "Hull Repair", "Reverse Thrusters", "Hull Plating", "Scanner", "Full Overhaul" };
        string[] descriptions = { "Repairs 1 hull.", "Repairs 3 hull.", "Hold Slow Down to reverse.", "Repairs 2 hull.",
            "Shows the whole map, this level and the next.", "Repairs all hull." };
        int[] costs = { 3, 6, 8, 4, 10, 12 }, purchases = { 3, 2, 1, 2, 1, 1 };
        // The four arrays are read by the same index, so they must keep the same length and order:
        // Scanner, at index 4, costs 10 and has purchases 1.
        for (int i = 0; i < 6; i++)
            shopManager.items.Add(new Item { name = names[i], description = descriptions[i], cost = costs[i], purchases = purchases[i],
                preview = new Sprite { name = names[i] }, use = new UnityEvent() });
        shopManager.items[0].use.AddListener(() => pc.AddHealth(1));
        shopManager.items[1].use.AddListener(() => pc.AddHealth(3));
        shopManager.items[2].use.AddListener(() => pc.AddAbility("Reverse"));
        shopManager.items[3].use.AddListener(() => pc.AddHealth(2));
        shopManager.items[4].use.AddListener(() => pc.AddAbility("Scan"));
        // Scanner has two listeners, which the event stub runs in the order added: first the
        // ability, then gm.ScanMap.
        shopManager.items[4].use.AddListener(gm.ScanMap);
        shopManager.items[5].use.AddListener(() => pc.AddHealth(7));

        info.gm = gm;
        info.pc = pc;
    }
}
