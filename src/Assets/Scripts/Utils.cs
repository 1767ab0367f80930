using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GameTypes; //Using GameTypes namespace

namespace GameTypes {

    [Serializable]
    public class EnemyList {
        public List<GameObject> enemies = new List<GameObject>();
        public GameObject GetEnemy(int val) {
            return enemies[val];
        }
        public GameObject this[int key] {
            get { return GetEnemy(key); }
        }

        public int Count() { return enemies.Count; }
    }

    [Serializable]
    public class Item {
		public string name;
		public string description;
		public int cost;
		public int purchases;
		public Sprite preview;
		public UnityEvent use;

        public Item() {}

        public Item(Item copy) {
            name = copy.name;
            description = copy.description;
            cost = copy.cost;
            purchases = copy.purchases;
            preview = copy.preview;
            use = copy.use;
        }
    }

    [Serializable]
    public class UnityEventInt : UnityEvent<int>{}
    [Serializable]
    public class UnityEventRoom : UnityEvent<Room>{}

    [Serializable]
    public class MapInformation {
        public int size = 5; //Has to be odd numbered
        public int roomCount = 12; //Includes boss level
        public int shopCount = 2;
    }

    [Serializable]
    public class IntVector2 {
        public int x, y;

        public IntVector2(int x_, int y_) {
            x = x_;
            y = y_;
        }
    }

    /// <summary>
    /// Represents a room of the map
    /// </summary>
    public class Room {
        public int x, y;
        public int enemyCount, currentEnemyCount;
        public bool isShop, isEnd;
        public int[] shopItems = new int[3]; //Indices into ShopManager.items
        public Item[] itemInfo;              //Null until the shop is first loaded

        public Room(int x_, int y_) {
            x = x_;
            y = y_;
        }

        /// <summary>
        /// Makes the room a shop or not; a shop draws its items from Utils.items
        /// </summary>
        public void SetShop(bool shop, System.Random random) {
            isShop = shop;
            if (!shop) return;
            for (int i = 0; i < shopItems.Length; i++) shopItems[i] = Utils.items[random.Next(Utils.items.Length)];
        }
    }

    /// <summary>
    /// Represents a game map
    /// </summary>
    public class Map
    {
        Room[,] map;
        int size;

        /// <summary>
        /// Create a map
        /// </summary>
        /// <param name="size_">The size of the map (Must be odd)</param>
        public Map(int size_) {
            if (size_ % 2 == 0) size_++;

            map = new Room[size_, size_];
            size = size_;
        }

        /// <summary>
        /// Gets the room at (x, y)
        /// </summary>
        /// <param name="x">X Position</param>
        /// <param name="y">Y Position</param>
        /// <returns>The room at (x, y)</returns>
        public Room GetRoom(int x, int y) {
            return map[x, y];
        }

        /// <summary>
        /// Sets the room at location (x, y)
        /// </summary>
        /// <param name="r">The room to set</param>
        /// <param name="x">X Position</param>
        /// <param name="y">Y Position</param>
        /// <returns>Whether a room was set</returns>
        public bool SetRoom(Room r, int x, int y) {
            if (map[x, y] == null) {
                r.x = x;
                r.y = y;
                map[x, y] = r;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the rooms neighboring a (x, y) position
        /// </summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <returns>A list of neighbors</returns>
        public List<Room> GetNeighbors(int x, int y) {
            List<Room> neighbors = new List<Room>();
            if (x + 1 < size && map[x + 1, y] != null) neighbors.Add(map[x + 1, y]);
            if (x - 1 >= 0 && map[x - 1, y] != null) neighbors.Add(map[x - 1, y]);
            if (y + 1 < size && map[x, y + 1] != null) neighbors.Add(map[x, y + 1]);
            if (y - 1 >= 0 && map[x, y - 1] != null) neighbors.Add(map[x, y - 1]);
            return neighbors;
        }

        /// <summary>
        /// Convience method for GetNeighbors().Count == 0
        /// </summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <returns>If the room is isolated</returns>
        public bool IsIsolated(int x, int y) {
            return GetNeighbors(x, y).Count == 0;
        }

        /// <summary>
        /// Gets the squared distance between (x1, y1) and (x2, y2)
        /// </summary>
        /// <param name="x1">Point 1 X</param>
        /// <param name="y1">Point 1 Y</param>
        /// <param name="x2">Point 2 X</param>
        /// <param name="y2">Point 2 Y</param>
        /// <returns>Squared distance</returns>
        public float Distance(int x1, int y1, int x2, int y2) {
            return Mathf.Pow(x1 - x2, 2) + Mathf.Pow(y1 - y2, 2);
        }

        /// <summary>
        /// Used to visualize the map
        /// </summary>
        /// <returns>A visualized map</returns>
        public string Print() {
            string visualization = "";
            for (int x = 0; x < size; x++) {
                for (int y = 0; y < size; y++) {
                    if (map[x, y] == null) visualization += "   N";
                    else {
                        if (map[x, y].isShop) visualization += "   S";
                        else if (map[x, y].isEnd) visualization += "  " + map[x, y].enemyCount.ToString() + "E";
                        else visualization += "  " + map[x, y].enemyCount.ToString() + "R";
                    }
                }
                visualization += "\n";
            }
            return visualization;
        }
    }

    public class Utils {
        public static int[] items = { 0, 0, 0, 1, 1, 1, 2, 2, 3, 3, 3, 4, 5 };
        public static Map GenerateMap(MapInformation info, int currentLevel) {
            int mapSize = info.size;
            int roomCount = info.roomCount;
            int shopCount = info.shopCount;

            Map m = new Map(mapSize);
            System.Random random = new System.Random(); //many random :D
            bool endRoomAssigned = false;
            int shopX = -1;	//NOT random pun intended
            int shopY = -1;
            roomCount--;        //Reserve one room for boss

            //Place first room
            m.SetRoom(new Room(0, 0), mapSize / 2, mapSize / 2);

            for (int r = 0; r < roomCount; r++) { //Create a room for each depth of the map
                Room room = new Room(0, 0);
                int x = random.Next(mapSize), y = random.Next(mapSize);
                while (m.GetRoom(x, y) != null || m.IsIsolated(x, y)) {
                    x = random.Next(mapSize);
                    y = random.Next(mapSize);
                }
                if (random.Next(shopThreshold) == 0 && shopCount != 0) {
                    //Is it for shop?
                    List<Room> neighbors = m.GetNeighbors(x, y);
                    bool noShopNeighbors = true;
                    for (int i = 0; i < neighbors.Count; i++) {
                        if (neighbors[i].isShop) {
                            noShopNeighbors = false;
                            break;
                        }
                    }
                    if (shopX == -1 || m.Distance(x, y, shopX, shopY) > mapSize / 2) {
                        room.SetShop(noShopNeighbors, random);
                        shopX = x;
                        shopY = y;
                        shopCount--;
                    }
                }
                if (!room.isShop && random.Next(emptyThreshold) != 0) {
                    //Is it for drone?
                    int maximum = 4 - currentLevel;
                    int offset;
                    if (maximum <= 0)
                         offset = 0;
                    else offset = random.Next(maximum) + 1;
                    room.enemyCount = (int)m.Distance(x, y, mapSize / 2, mapSize / 2) - offset;
                    if (room.enemyCount <= 0) room.enemyCount = 1;
                }
                if (room.enemyCount > 7) room.enemyCount = 7;
                    room.currentEnemyCount = room.enemyCount;
                    if (!endRoomAssigned && m.Distance(x, y, mapSize / 2, mapSize / 2) > mapSize) {
                        if (currentLevel >= 3) {
                            room.enemyCount = 7;
                            room.currentEnemyCount = 7;
                        } else {
                            room.enemyCount = 5;
                            room.currentEnemyCount = 5;
                        }

                        room.isEnd = true;
                        room.isShop = false;
                        endRoomAssigned = true;
                    }
                m.SetRoom(room, x, y);
            }

            //Specific end case
            if (!endRoomAssigned) {
                for (int x = 0; x < mapSize; x++) {
                    for (int y = 0; y < mapSize; y++) {
                        if (m.GetRoom(x, y) != null) {
                            Room r = m.GetRoom(x, y);
                            if (currentLevel >= 3) {
                                r.enemyCount = 7;
                                r.currentEnemyCount = 7;
                            } else {
                                r.enemyCount = 5;
                                r.currentEnemyCount = 5;
                            }
                            r.isEnd = true;
                            r.isShop = false;
                            m.SetRoom(r, x, y);
                            endRoomAssigned = true;
                            break;
                        }
                    }
                    if (endRoomAssigned) break;
                }
            }

            return m;
        }
        public static int shopThreshold = 5; //1 in X chance of spawning
        public static int emptyThreshold = 14; //1 in X chance of being empty
    }
}
