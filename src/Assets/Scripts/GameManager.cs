/*
 * Runs a level of the game: it builds the room map, draws and updates a 9 by 9 grid of minimap
 * cells, spawns enemies after a warning delay, and keeps the score and the health and credits
 * readouts. Start calls StartLevel, which generates the map through CreateLevel and then places
 * the player in the centre room. EndLevel writes score, next level and player stats into the
 * InfoCarrier and reloads the scene. Restart destroys that carrier before reloading. The minimap
 * methods assume the map has been generated, because they read baseSize and rm.currentMap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameTypes;
using Random = System.Random;

public class GameManager : MonoBehaviour
{
    public int currentLevel = 1;
    /// <summary>
    /// When true, CreateLevel reveals every existing room at once instead of only the starting
    /// room.
    /// </summary>
    public bool scanLevel = false;

    [Header("Objects")]
    public GameObject player;
    public Camera activeCam;
    public InfoCarrier info;

    [Header("Map Generation")] 
    public RoomManager rm;
    public int baseSize = 5;
    public int baseRoomCount = 12;
    public int baseShopCount = 2;
    public List<MapInformation> mapInfo = new List<MapInformation>();

    [Header("Enemy Setup and Spawning")]
    public List<GameObject> positions = new List<GameObject>();
    public List<EnemyList> enemiesByLevel = new List<EnemyList>();

    [Header("Scoring")]
    public int score = 0;
    /// <summary>
    /// Points per enemy type, used when AddScore is given a type name.
    /// </summary>
    private Dictionary<string, int> scoreValues = new Dictionary<string, int>
    {
        {"Turret", 15},
        {"Drone", 10},
        {"GunnerDrone", 30},
        {"RamShip", 15},
        {"Rogue", 50},
        {"SuperTurret", 30}
    };

    [Header("UI Elements")]
    public Text playerHealth, credits;
    public Transform miniMap;
    public GameObject endScreen;
    public Text scoreReadout, levelReadout;

    private List<Image> activeRooms = new List<Image>();
    private Rect miniMapBounds;
    private bool switched = false;
    
    [Header("UI Sprites")]
    public Sprite normalRoom;
    public Sprite end;
    public Sprite playerPresent;
    public Sprite shop;

    /// <summary>
    /// Copies the size and counts for this level from mapInfo, generates the map, hides every
    /// minimap cell and then shows the cells that should be visible.
    /// </summary>
    private void CreateLevel()
    {
        // Indexed directly by currentLevel, so level 1 reads mapInfo[1]. Levels past the end reuse
        // the last entry.
        int clampedLevel = Mathf.Clamp(currentLevel, 0, mapInfo.Count - 1);
        baseSize = mapInfo[clampedLevel].size;
        baseRoomCount = mapInfo[clampedLevel].roomCount;
        baseShopCount = mapInfo[clampedLevel].shopCount;
        rm.currentMap = Utils.GenerateMap(mapInfo[clampedLevel], currentLevel);
        foreach (Transform row in miniMap)
        {
            foreach (Transform room in row)
            {
                room.gameObject.SetActive(false);
            }
        }

        // Centres the map inside the 9 by 9 minimap grid. For baseSize 5, offset is 2, so rooms
        // fill rows and columns 2 to 6.
        int offset = (9 - baseSize) / 2;

        for (int y = 0; y < baseSize; y++)
        {
            for (int x = 0; x < baseSize; x++)
            {
                Transform currentRoom = miniMap.GetChild(y + offset).GetChild(x + offset);
                // && binds tighter than ||, so this reads (room exists && scanLevel) || centre
                // cell. Without scanning, only the centre cell, where StartLevel places the
                // player, is shown. baseSize / 2 is already integer division, so Floor does not
                // change it.
                if (rm.currentMap.GetRoom(x, y) != null && scanLevel || x == Mathf.Floor(baseSize / 2) && y == Mathf.Floor(baseSize / 2))
                {
                    currentRoom.gameObject.SetActive(true);
                    // The shop test comes before the centre test, so a shop in the centre room
                    // shows the shop sprite rather than the player sprite.
                    if (rm.currentMap.GetRoom(x, y).isShop)
                    {
                        currentRoom.GetComponent<Image>().sprite = shop;
                    }
                    else if(x == Mathf.Floor(baseSize / 2) && y == Mathf.Floor(baseSize / 2))
                        currentRoom.GetComponent<Image>().sprite = playerPresent;
                    else if (rm.currentMap.GetRoom(x, y).isEnd)
                    {
                        currentRoom.GetComponent<Image>().sprite = end;
                    }
                    else
                    {
                        currentRoom.GetComponent<Image>().sprite = normalRoom;
                    }
                }
                else
                {
                    currentRoom.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Reveals every existing room and marks the player's current room from rm.playerPosition. That
    /// check runs first, so it wins over the shop and end sprites.
    /// </summary>
    public void ScanMap()
    {
        int offset = (9 - baseSize) / 2;             
        for (int y = 0; y < baseSize; y++)
        {
            for (int x = 0; x < baseSize; x++)
            {
                Transform currentRoom = miniMap.GetChild(y + offset).GetChild(x + offset);
                if (rm.currentMap.GetRoom(x, y) != null)
                {
                    currentRoom.gameObject.SetActive(true);
                    if (x == rm.playerPosition.x && y == rm.playerPosition.y)                        
                    {
                        currentRoom.GetComponent<Image>().sprite = playerPresent;                        
                    }
                    else if (rm.currentMap.GetRoom(x, y).isShop)
                    {
                        currentRoom.GetComponent<Image>().sprite = shop;
                    }
                    else if (rm.currentMap.GetRoom(x, y).isEnd)
                    {
                        currentRoom.GetComponent<Image>().sprite = end;
                    }
                    else
                    {
                        currentRoom.GetComponent<Image>().sprite = normalRoom;
                    }
                }
                else
                {
                    currentRoom.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the new room cell, activating it if it was hidden, and marks it with the player
    /// sprite. It then sets the old cell back to its room type. The old position must hold a room.
    /// </summary>
    public void UpdateMiniMap(int oldX, int oldY, int x, int y)
    {
        int offset = (9 - baseSize) / 2;
        Transform currentRoom = miniMap.GetChild(y + offset).GetChild(x + offset);                
        if (!currentRoom.gameObject.activeSelf)
        {
            currentRoom.gameObject.SetActive(true);
        }
        currentRoom.GetComponent<Image>().sprite = playerPresent;
        Image oldRoom = miniMap.GetChild(oldY + offset).GetChild(oldX + offset).GetComponent<Image>();

        Room room = rm.currentMap.GetRoom(oldX, oldY);
        if (room.isShop)
        {
            oldRoom.sprite = shop;
        }
        else if (room.isEnd)
        {
            oldRoom.sprite = end;
        }
        else
        {
            oldRoom.sprite = normalRoom;
        }
    }    

    /// <summary>
    /// For orthographicSize 5 and aspect 16/9, x is about 8.89 - 3.5 = 5.39 and y is 5. The rect is
    /// 3.5 wide with a negative height.
    /// </summary>
    public void SetMiniMapBounds()
    {
        float x = activeCam.orthographicSize * activeCam.aspect - (7 * 0.5f);                
        float y = activeCam.orthographicSize;
        miniMapBounds = new Rect(x, y, 3.5f, -3.5f);
        
    }

    /// <summary>
    /// Sets each entry of activeRooms to white, with alpha 0.5 when transparent and 1 otherwise.
    /// </summary>
    public void SetTransparency(bool transparent)
    {
        Color visible = Color.white;
        if (transparent)
        {
            visible.a = 0.5f;
        }
        for (int i = 0; i < activeRooms.Count; i++)
        {
            activeRooms[i].color = visible;
        }
    }

    public void UpdateHealthUI(int hp)
    {
        playerHealth.text = " HULL: " + hp.ToString();
    }

    public void UpdateCredits(int num)
    {
        credits.text = " CREDITS: " + num.ToString();
    }

    /// <summary>
    /// CreateLevel must run first, because it sets the baseSize that the centre position is
    /// computed from.
    /// </summary>
    public void StartLevel()
    {
        CreateLevel();
        rm.playerPosition = new IntVector2(baseSize / 2, baseSize / 2);
        rm.DisplayDirections();                
    }

    public void EndLevel()
    {
        // Adds a flat bonus of 100 for finishing the level before the score is handed to the next
        // scene.
        score += 100;
        info.level = currentLevel + 1;
        info.score = score;
        PlayerController pc = player.GetComponent<PlayerController>();
        info.abilities = pc.abilities;
        info.health = pc.health;
        info.credits = pc.credits;                
        SceneManager.LoadScene("test");
    }

    public void Death()
    {
        scoreReadout.text = "SCORE: " + score.ToString();
        levelReadout.text = "LEVEL REACHED: " + currentLevel.ToString();
        endScreen.SetActive(true);
        // Frees and shows the cursor so the end screen's buttons can be clicked.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Shows the spawn marker for 3 seconds, hides it, then creates the enemy there and hands it
    /// this RoomManager.
    /// </summary>
    IEnumerator Spawn(GameObject enemy, GameObject pos)
    {
        pos.SetActive(true);
        yield return new WaitForSeconds(3f);
        pos.SetActive(false);
        GameObject temp = Instantiate(enemy, pos.transform.position, Quaternion.identity);
        temp.GetComponent<Enemy>().rm = rm;
    }

    public void SpawnEnemies(int count)
    {
        // Each level uses the list at currentLevel - 1. Higher levels reuse the last list, so with
        // 3 lists, level 5 uses index 2.
        int clampedLevel = currentLevel - 1;
        if(clampedLevel >= enemiesByLevel.Count)
        {
            clampedLevel = enemiesByLevel.Count - 1;
        }
        Random gen = new Random();
        // Works on a copy so that removing picked positions leaves the positions field unchanged.
        // Removal means no two enemies in one call share a spot.
        List <GameObject> pos = new List<GameObject>(positions);
        for (int i = 0; i < count; i++)
        {
            int num = gen.Next(pos.Count);
            GameObject p = pos[num];
            pos.Remove(p);
            GameObject enemy = enemiesByLevel[clampedLevel][gen.Next(enemiesByLevel[clampedLevel].Count())];
            StartCoroutine(Spawn(enemy, p));
        }
    }

    public void AddScore(int add, string type = "")
    {
        // A non-empty type replaces add with the table value, so AddScore(0, "Rogue") adds 50. A
        // type not in the table throws KeyNotFoundException.
        if(type != "")
        {
            add = scoreValues[type];
        }
        score += add;
    }

    public void Restart()
    {
        // Removes the carrier before reloading, discarding the state EndLevel would have written
        // into it.
        Destroy(info.gameObject);
        SceneManager.LoadScene("test");
    }

    void Awake()
    {        
        // Computes the minimap bounds in Awake, before Start builds the level.
        SetMiniMapBounds();           
    }

    void Start()
    {
        StartLevel();
    }

    void FixedUpdate()
    {
    }
}
