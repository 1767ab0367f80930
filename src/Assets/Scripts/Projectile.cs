/*
 * The shooter supplies the motion by applying force. The projectile explodes after lifeTime
 * seconds or when it hits an opposing target. parentType "Player" hurts enemies and "Enemy" hurts
 * the player; each hit removes one health and runs the target's HealthCheck.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
    public int lifeTime;
    private float startTime;
    public string parentType;
    public GameObject explosion;
    public bool trishot;
    public Projectile type;
    private void Explode()
    {
        Instantiate(explosion, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    private void Start() {
        startTime = Time.time;
    }
    private void Update() {
        if (Time.time - startTime > lifeTime)
        {
            Explode();
        }
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "Enemy" && parentType == "Player")
        {
            // Health is lowered first, because HealthCheck acts only once it reaches zero.
            col.gameObject.GetComponent<Enemy>().health -= 1;
            col.gameObject.GetComponent<Enemy>().HealthCheck();
            Explode();
        }

        if (col.gameObject.tag == "Player" && parentType == "Enemy")
        {
            col.gameObject.GetComponent<PlayerController>().health -= 1;
            col.gameObject.GetComponent<PlayerController>().HealthCheck();
            Explode();
        }
    }
}
