using System.Linq;
using GameTypes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The rules the jobs rest on.
public class RuleTests : SceneTest
{
    [Fact]
    public void GenerateMapPlacesConnectedRoomsAroundTheStartAndOneEnd()
    {
        // Generation is random, so each of levels 2 and 3 is built 50 times to catch rare layouts.
        for (int level = 2; level < 4; level++)
            for (int i = 0; i < 50; i++)
            {
                MapInformation info = gm.mapInfo[level];
                Map map = Utils.GenerateMap(info, level);
                var rooms = (from x in Enumerable.Range(0, info.size) from y in Enumerable.Range(0, info.size)
                             where map.GetRoom(x, y) != null select map.GetRoom(x, y)).ToList();
                Assert.Equal(info.roomCount, rooms.Count);
                // The start room is always the centre cell; with size 5 that is (2, 2).
                Assert.Equal(0, map.GetRoom(info.size / 2, info.size / 2).enemyCount);
                Assert.Single(rooms, r => r.isEnd);
                Assert.All(rooms, r => Assert.False(map.IsIsolated(r.x, r.y)));
                Assert.All(rooms, r => Assert.InRange(r.enemyCount, 0, 7));
            }

        Map taken = new Map(5);
        Room first = new Room(0, 0);
        Assert.True(taken.SetRoom(first, 1, 1));
        // A cell that is already taken refuses a second room and keeps the first.
        Assert.False(taken.SetRoom(new Room(0, 0), 1, 1));
        Assert.Same(first, taken.GetRoom(1, 1));
    }

    [Fact]
    public void ObjectsWithAnExemptTagDoNotWrap()
    {
        KnownMap();
        GameObject credit = Object.Instantiate(AnEnemy.credit, new Vector3(0, 4.9f, 0), Quaternion.identity);
        GameObject shot = Object.Instantiate(pc.projectile, new Vector3(3, 4.9f, 0), Quaternion.identity);
        // One frame inside the screen comes before each object is moved past the top edge.
        Engine.Run(1);
        credit.transform.position = new Vector3(0, 6, 0);
        shot.transform.position = new Vector3(3, 6, 0);
        Engine.Run(1);
        Assert.Equal(6, credit.transform.position.y);
        // The shot wraps from y 6 to -5, but the credit stays where it was put.
        Assert.Equal(-5, shot.transform.position.y, 3);
        // The shot leaving the screen must not move the player to another room.
        Assert.Equal(2, rm.playerPosition.y);
    }

    [Fact]
    public void ShopRefusesWhatItCannotSellAndKeepsEachRoomsStock()
    {
        Room room = KnownMap();
        EnterShop();
        shop.ItemInfo(2);
        shop.Purchase();
        // The ship starts without enough credits, so the refusal shows and the buy button hides.
        Assert.Equal("Insufficient funds, buddy.", shop.selectedItem.text);
        Assert.False(shop.buyButton.activeSelf);
        // 8 credits is enough for item 2, which grants "Reverse".
        pc.credits = 8;
        shop.ItemInfo(2);
        shop.Purchase();
        Assert.True(pc.abilities["Reverse"]);
        Assert.EndsWith("Sorry pal, we're all out.", shop.selectedItem.text);
        Assert.False(shop.buyButton.activeSelf);
        shop.Close(rm);

        // A second shop holding the same item still offers it, so stock is kept per room.
        Room other = new Room(0, 0);
        other.SetShop(true, new System.Random());
        other.shopItems = new[] { 2, 2, 2 };
        shop.LoadShop(other);
        shop.ItemInfo(0);
        Assert.EndsWith("Hold Slow Down to reverse.", shop.selectedItem.text);
        shop.LoadShop(room);
        shop.ItemInfo(2);
        Assert.EndsWith("Sorry pal, we're all out.", shop.selectedItem.text);
    }

    [Fact]
    public void HullAndAbilitiesKeepTheirBounds()
    {
        Engine.Run(1);
        pc.invincible = true;
        // While invincible, a hit is undone on the next check, leaving the hull at 7.
        pc.health -= 1;
        pc.HealthCheck();
        Assert.Equal(7, pc.health);
        pc.health = 3;
        // Healing is capped: 3 + 10 gives 7, not 13.
        pc.AddHealth(10);
        Assert.Equal(" HULL: 7", gm.playerHealth.text);
        // An unknown ability name adds no key.
        pc.AddAbility("Warp");
        Assert.Equal(new[] { "Reverse", "Scan" }, pc.abilities.Keys);
    }

    [Fact]
    public void SpawnEnemiesPastTheLastLevelUsesTheLastList()
    {
        Engine.Run(1);
        // Level 9 has no list of its own, so the last list is used.
        gm.currentLevel = 9;
        gm.SpawnEnemies(7);
        // Spawns appear over time; 151 frames are enough for all 7.
        Engine.Run(151);
        Assert.Equal(7, Object.FindObjectsOfType<Enemy>().Length);
    }
}
