/*
 * Keeps track of which map cell the player is in and turns leaving the screen into moving between
 * rooms. Awake sizes a trigger box and an edge outline to the camera view. When something leaves
 * that box, OnTriggerExit2D picks the side and Flip moves it to the opposite edge. If the player
 * leaves through an open side, Flip also moves playerPosition one cell, spawns enemies or shows
 * exit guides, clears the old room and switches the shop and end wormhole. DestroyEnemy counts
 * kills down and reopens exits once the room is clear.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Sprites;

using GameTypes;

public class RoomManager : MonoBehaviour {
    public Map currentMap;

    [Header("Properties")]
    public IntVector2 playerPosition = new GameTypes.IntVector2(0, 0);
    public List<string> exemptTags = new List<string>();
    public UnityEventRoom OnEnterShop = new UnityEventRoom();
    /// <summary>
    /// Indexed 0 top, 1 right, 2 bottom, 3 left; the player changes rooms only through a side
    /// marked true.
    /// </summary>
    public bool[] directions = new bool[4];
    public GameObject[] guides = new GameObject[4];

    [Header("Objects")]
    public GameObject player;
    public Camera mainCamera;
    public GameManager gm;
    public EdgeCollider2D edges;
    public GameObject wormholeSpawn;
    public GameObject wormholeEnd;
    public GameObject shop;
    /// <summary>
    /// Set on entering a room; DestroyEnemy reads it to start the ending sequence when that room is
    /// cleared.
    /// </summary>
    bool inEnding = false;
    /// <summary>
    /// Objects with an exempt tag are left where they are, outside the screen.
    /// </summary>
    private void Flip(Transform t, int direction) {
        if (exemptTags.Contains(t.gameObject.tag)) return;
        // A player leaving through a closed side still wraps to the opposite edge but stays in the
        // same cell.
        if (t.gameObject.tag == "Player" && directions[direction]) {
            int prevX = playerPosition.x;
            int prevY = playerPosition.y;

            // Top decreases y: leaving the top of cell (2,2) moves the player to (2,1).
            if (direction == 0) playerPosition.y--;
            if (direction == 1) playerPosition.x++;
            if (direction == 2) playerPosition.y++;
            if (direction == 3) playerPosition.x--;

            gm.UpdateMiniMap(prevX, prevY, playerPosition.x, playerPosition.y);

            if (currentMap.GetRoom(playerPosition.x, playerPosition.y).currentEnemyCount > 0) {
                DisableDirections();
                gm.SpawnEnemies(currentMap.GetRoom(playerPosition.x, playerPosition.y).enemyCount);
            }
            else DisplayDirections();

            // Removes every child of this object, the contents of the room just left.
            foreach(Transform child in transform) {
                Destroy(child.gameObject);
            }

            shop.SetActive(false);

            Room newRoom = currentMap.GetRoom(playerPosition.x, playerPosition.y);
            if (newRoom.isShop) {
                OnEnterShop.Invoke(newRoom);
                shop.SetActive(true);
            }
            inEnding = newRoom.isEnd;
            // The wormhole appears at once only if the end room is already clear; otherwise
            // DestroyEnemy starts it after the last kill.
            if (inEnding && newRoom.currentEnemyCount == 0) wormholeEnd.SetActive(true);
            else wormholeEnd.SetActive(false);
        }

        Vector2 pos = new Vector2();

        // Even directions cross the top or bottom, so x is kept and y is set to the opposite edge.
        // For example, leaving the top at x=3 with bounds.y=5 gives (3,-5).
        if (direction % 2 == 0) {
            pos.x = t.position.x;
            if (direction == 0) pos.y = -bounds.y;
            else pos.y = bounds.y;
        } else {
            pos.y = t.position.y;
            if (direction == 1) pos.x = -bounds.x;
            else pos.x = bounds.x;
        }
        t.position = pos;
    }

    /// <summary>
    /// Shows the spawn effect for three seconds, then swaps it for the end wormhole.
    /// </summary>
    System.Collections.IEnumerator SpawnEnding() {
        wormholeSpawn.SetActive(true);
        yield return new WaitForSeconds(3);
        wormholeEnd.SetActive(true);
        wormholeSpawn.SetActive(false);
    }

    /// <summary>
    /// With no argument, open sides come from the map neighbours. A neighbour with a smaller y
    /// opens the top, matching Flip's y-- for direction 0.
    /// </summary>
    public void DisplayDirections(bool[] dirs = null) {
        if (dirs == null) {
            dirs = new bool[4];
            List<Room> neighbors = currentMap.GetNeighbors(playerPosition.x, playerPosition.y);
            for (int i = 0; i < neighbors.Count; i++) {
                if (neighbors[i].y < playerPosition.y) dirs[0] = true;
                if (neighbors[i].y > playerPosition.y) dirs[2] = true;
                if (neighbors[i].x > playerPosition.x) dirs[1] = true;
                if (neighbors[i].x < playerPosition.x) dirs[3] = true;
            }
        }
        directions = dirs;
        for (int i = 0; i < 4; i++) guides[i].SetActive(directions[i]);
    }

    public void DisableDirections() {
        for (int i = 0; i < 4; i++) {
            guides[i].SetActive(false);
            directions[i] = false;
        }
    }

    /// <summary>
    /// Score is added for every kill; exits reopen only when the count reaches zero.
    /// </summary>
    public void DestroyEnemy(int add, string type = "") {
        currentMap.GetRoom(playerPosition.x, playerPosition.y).currentEnemyCount--;

        if (currentMap.GetRoom(playerPosition.x, playerPosition.y).currentEnemyCount == 0) {
            DisplayDirections();
            if (inEnding) StartCoroutine(SpawnEnding());
        }

        gm.AddScore(add, type);
    }

    Vector2 bounds = new Vector2();
	/// <summary>
	/// bounds holds the view's half extents. For example, orthographicSize 5 and aspect 1.6 give
	/// (8,5) and a 16x10 box.
	/// </summary>
	void Awake() {
        bounds.y = mainCamera.orthographicSize;
        bounds.x = mainCamera.orthographicSize * mainCamera.aspect;
        GetComponent<BoxCollider2D>().size = new Vector2(bounds.x * 2, bounds.y * 2);
        // Points 0 and 4 are the same corner, which closes the rectangle. The array is assigned
        // back so the collider takes the new outline.
        Vector2[] points = edges.points;
        points[0] = new Vector2(bounds.x, bounds.y);
        points[4] = new Vector2(bounds.x, bounds.y);
        points[1] = new Vector2(bounds.x, -bounds.y);
        points[2] = new Vector2(-bounds.x, -bounds.y);
        points[3] = new Vector2(-bounds.x, bounds.y);
        edges.points = points;
	}

    /// <summary>
    /// Each side is tested on its own, so an exit past a corner can wrap on both axes.
    /// </summary>
    private void OnTriggerExit2D(Collider2D col) {
        Transform t = col.gameObject.transform;
        if (t.position.y > bounds.y) Flip(t, 0);
        if (t.position.y < -bounds.y) Flip(t, 2);
        if (t.position.x > bounds.x) Flip(t, 1);
        if (t.position.x < -bounds.x) Flip(t, 3);
    }
}
