/*
 * Slowly spins the shop object. When the player touches it, the player is stopped, frozen at the
 * origin, and the shop screen opens.
 */
using UnityEngine;

public class Shop : MonoBehaviour {
    PlayerController pc;
    public ShopManager shopManager;

    void Update() {
        transform.Rotate(0, 0, .05f);
    }

    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "Player") {
            pc = col.gameObject.GetComponent<PlayerController>();
            pc.rb.velocity = Vector2.zero;
            pc.canMove = false;
            pc.transform.position = Vector2.zero;

            shopManager.Open(pc);
        }
    }
}
