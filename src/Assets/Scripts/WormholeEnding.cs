/*
 * Slowly spins; when the player touches it, the GameManager ends the level.
 */
using UnityEngine;

public class WormholeEnding : MonoBehaviour {
    public GameManager gm;

    void Update() {
        transform.Rotate(0, 0, .05f);
    }

    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "Player") {
            gm.EndLevel();
        }
    }
}
