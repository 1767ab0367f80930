using System.Linq;
using GameTypes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// One test for each job the game does.
public class JobTests : SceneTest
{
    [Fact]
    public void StartLevelShowsTheStartRoomAndItsOpenSides()
    {
        Engine.Run(1);
        Assert.Equal(new[] { "Player" }, MiniMap());
        Assert.Contains("E", rm.currentMap.Print());
        Assert.Equal(2, rm.playerPosition.x);
        var neighbors = rm.currentMap.GetNeighbors(2, 2);
        Assert.Equal(neighbors.Any(r => r.y < 2), rm.guides[0].activeSelf);
        Assert.Equal(neighbors.Any(r => r.x > 2), rm.guides[1].activeSelf);
        Assert.Equal(neighbors.Any(r => r.y > 2), rm.guides[2].activeSelf);
        Assert.Equal(neighbors.Any(r => r.x < 2), rm.guides[3].activeSelf);
        Assert.Equal(" HULL: 7", gm.playerHealth.text);
    }

    [Fact]
    public void FlyThrustsTurnsReversesAndCapsSpeed()
    {
        KnownMap();
        Input.axes["Move Forward"] = 1;
        Engine.Run(100);
        Assert.Equal(pc.maxSpeed, pc.rb.velocity.y, 3);
        Input.axes["Move Forward"] = 0;
        Input.axes["Turn"] = 1;
        Engine.Run(3);
        Assert.Equal(350, pc.transform.eulerAngles.z, 3);
        Input.axes["Turn"] = 0;
        Input.axes["Slow Down"] = 1;
        float speed = pc.rb.velocity.y;
        Engine.Run(1);
        Assert.Equal(speed, pc.rb.velocity.y);
        pc.AddAbility("Reverse");
        Engine.Run(1);
        Assert.True(pc.rb.velocity.y < speed);
    }

    [Fact]
    public void FireShootsPushesBackAndExplodes()
    {
        KnownMap();
        Input.axes["Fire"] = 1;
        Engine.Run(2);
        Input.axes["Fire"] = 0;
        Assert.True(One<Projectile>().GetComponent<Rigidbody2D>().velocity.y > 10);
        Assert.Equal(-pc.pushBack * Time.deltaTime, pc.rb.velocity.y, 3);
        Engine.Run(105);
        Assert.Equal(0, Count("Shot(Clone)"));
        Assert.Equal(1, Count("Explosion(Clone)"));
        Engine.Run(30);
        Assert.Equal(0, Count("Explosion(Clone)"));

        pc.projectile = TestScene.trishotPrefab;
        pc.rb.velocity = Vector2.zero;
        Input.axes["Fire"] = 1;
        Engine.Run(1);
        Assert.Equal(3, Object.FindObjectsOfType<Projectile>().Count(p => p.GetComponent<Rigidbody2D>().velocity.y > 10));
        Assert.Equal(-3 * pc.pushBack * Time.deltaTime, pc.rb.velocity.y, 3);
    }

    [Fact]
    public void LeavingThroughAnOpenSideEntersTheNeighbourAndSpawnsItsEnemies()
    {
        KnownMap();
        Leave(0, 5.5f);
        Assert.Equal(1, rm.playerPosition.y);
        Assert.Equal(-5, pc.transform.position.y, 3);
        Assert.Equal(new[] { "Player", "Room" }, MiniMap());

        Leave(0, -5.5f);
        Leave(0, -5.5f);
        Assert.Equal(3, rm.playerPosition.y);
        Assert.Equal(2, gm.positions.Count(p => p.activeSelf));
        Assert.DoesNotContain(rm.guides, g => g.activeSelf);
        Engine.Run(150);
        Assert.Equal(2, Object.FindObjectsOfType<Enemy>().Length);
        Assert.DoesNotContain(gm.positions, p => p.activeSelf);

        Leave(9.5f, 0);
        Assert.Equal(2, rm.playerPosition.x);
        Assert.Equal(-16f / 9 * 5, pc.transform.position.x, 3);
    }

    [Fact]
    public void EnemiesSeeTurnToAndAttackTheShip()
    {
        KnownMap();
        GameObject turret = Spawn(Enemy.EnemyType.Turret, 0, 3);
        GameObject rogue = Spawn(Enemy.EnemyType.Rogue, -4, 3, 30);
        Engine.Run(250);
        Assert.True(turret.transform.up.y < -0.9f);
        Assert.True(pc.health < 7);
        Assert.Equal(new Vector2(-4, 3), (Vector2)rogue.transform.position);
        Assert.Equal(30, rogue.transform.eulerAngles.z, 3);

        Fresh();
        KnownMap();
        GameObject drone = Spawn(Enemy.EnemyType.Drone, 3, 0);
        GameObject gunner = Spawn(Enemy.EnemyType.GunnerDrone, -3, 0);
        Engine.Run(110);
        Assert.True(drone.GetComponent<Rigidbody2D>().velocity.x < -3);
        Assert.True(Count("EnemyShot(Clone)") > 0);
        Engine.Run(50);
        Assert.True(gunner.GetComponent<Rigidbody2D>().velocity.x > 3);

        Fresh();
        KnownMap();
        pc.transform.position = new Vector3(0, -1, 0);
        GameObject ram = Spawn(Enemy.EnemyType.RamShip, 0, 4, 180);
        Engine.Run(185);
        Assert.True(pc.health < 7);
        Assert.Equal(Vector2.zero, ram.GetComponent<Rigidbody2D>().velocity);
        Assert.InRange(ram.transform.position.y, -5, 0);
    }

    [Fact]
    public void DestroyingTheLastEnemyOfTheEndRoomScoresAndOpensTheWormhole()
    {
        KnownMap(1);
        Leave(0, -5.5f);
        Engine.Run(151);
        Enemy enemy = One<Enemy>();
        int score = enemy.type == Enemy.EnemyType.Drone ? 10 : 15;
        Object.Instantiate(pc.projectile, enemy.transform.position, Quaternion.identity);
        Engine.Run(1);
        Assert.True(enemy == null);
        Assert.Equal(score, gm.score);
        Assert.True(rm.guides[0].activeSelf);
        Assert.True(rm.wormholeSpawn.activeSelf);
        Engine.Run(151);
        Assert.True(rm.wormholeEnd.activeSelf);
        Assert.False(rm.wormholeSpawn.activeSelf);
    }

    [Fact]
    public void FlyingOverACreditCollectsIt()
    {
        Engine.Run(1);
        Object.Instantiate(AnEnemy.credit, Vector2.zero, Quaternion.identity);
        Engine.Run(2);
        Assert.InRange(pc.credits, 1, 4);
        Assert.Equal(" CREDITS: " + pc.credits, gm.credits.text);
        Assert.Equal(0, Count("Credit(Clone)"));
    }

    [Fact]
    public void EnemyShotsTakeHullAndTheLastOneEndsTheGame()
    {
        Engine.Run(1);
        GameObject enemyShot = AnEnemy.projectile;
        Object.Instantiate(enemyShot, Vector2.zero, Quaternion.identity);
        Engine.Run(1);
        Assert.Equal(" HULL: 6", gm.playerHealth.text);
        Assert.True(pc.invincible);
        Engine.Run(60);
        Assert.False(pc.invincible);
        Assert.True(pc.GetComponent<SpriteRenderer>().enabled);

        pc.health = 1;
        Object.Instantiate(enemyShot, Vector2.zero, Quaternion.identity);
        Engine.Run(2);
        Assert.True(gm.endScreen.activeSelf);
        Assert.Equal("SCORE: 0", gm.scoreReadout.text);
        Assert.Equal("LEVEL REACHED: 1", gm.levelReadout.text);
        Assert.True(pc == null);
    }

    [Fact]
    public void ShopSellsItsItems()
    {
        Room room = KnownMap();
        EnterShop();
        Assert.True(rm.shop.activeSelf);
        Assert.True(shop.shopScreen.activeSelf);
        Assert.False(pc.canMove);
        Assert.Equal("Scanner", shop.itemButtons[0].sprite.name);
        shop.ItemInfo(1);
        Assert.Equal("Hull Patch\t\t\tCOST: 3\nRepairs 1 hull.", shop.selectedItem.text);
        pc.credits = 10;
        pc.health = 5;
        shop.Purchase();
        Assert.Equal(6, pc.health);
        Assert.Equal(" CREDITS: 7", gm.credits.text);
        shop.Close(rm);
        Assert.False(shop.shopScreen.activeSelf);
        Assert.True(pc.canMove);
        Assert.Equal(2, room.itemInfo[1].purchases);
    }

    [Fact]
    public void TheWormholeCarriesTheShipIntoTheNextLevel()
    {
        Engine.Run(1);
        pc.credits = 5;
        pc.health = 4;
        rm.wormholeEnd.SetActive(true);
        Engine.Run(2);
        Find();
        Assert.Equal(2, gm.currentLevel);
        Assert.Equal(100, gm.score);
        Assert.Equal(5, pc.credits);
        Assert.Equal(" HULL: 4", gm.playerHealth.text);
        Assert.Equal(" CREDITS: 5", gm.credits.text);
        Assert.Equal(new[] { "Player" }, MiniMap());
    }

    [Fact]
    public void RestartStartsAFreshGameAndQuitQuits()
    {
        Engine.Run(1);
        gm.EndLevel();
        Engine.Run(2);
        Find();
        pc.health = 1;
        Object.Instantiate(AnEnemy.projectile, Vector2.zero, Quaternion.identity);
        Engine.Run(2);
        gm.Restart();
        Engine.Run(2);
        Find();
        Assert.Equal(1, gm.currentLevel);
        Assert.Equal(0, gm.score);
        Assert.Equal(" HULL: 7", gm.playerHealth.text);
        Assert.False(gm.endScreen.activeSelf);

        Input.PressKey(KeyCode.Escape);
        Engine.Run(1);
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void ScanShowsTheWholeMapOfThisLevelAndTheNext()
    {
        KnownMap();
        EnterShop();
        pc.credits = 10;
        shop.ItemInfo(0);
        shop.Purchase();
        Assert.Equal(new[] { "Room", "Room", "Player", "End" }, MiniMap());
        gm.EndLevel();
        Engine.Run(2);
        Find();
        Assert.Equal(rm.currentMap.Print().Split(' ').Count(s => s.Length > 0 && s.Trim() != "N"), MiniMap().Count);
    }

    [Fact]
    public void PixelateDrawsTheCameraImageThroughItsMaterial()
    {
        Engine.Run(1);
        Camera cam = One<Camera>();
        Assert.Same(cam.GetComponent<Pixelate>().pixelationEffect, cam.targetTexture.material);
    }

    [Fact]
    public void TrainingShipCannotFireAndRespawns()
    {
        pc.currentMode = PlayerController.Mode.Training;
        pc.respawn = new Vector3(1, 2, 0);
        Input.axes["Fire"] = 1;
        Engine.Run(3);
        Assert.Equal(0, Count("Shot(Clone)"));
        pc.DestroyRespawn();
        Engine.Run(2);
        Assert.True(pc == null);
        PlayerController ship = One<PlayerController>();
        Assert.Equal("Player", ship.gameObject.name);
        Assert.Equal(new Vector2(1, 2), (Vector2)ship.transform.position);
        Assert.False(ship.canFire);
    }
}
