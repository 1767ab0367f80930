using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour {
    public int health = 7;
    public int maxHealth = 7;
    public int credits = 0;

    public enum Mode { MainGame, Training }
    public Mode currentMode;
    public GameManager gm;
    public GameTypes.UnityEventInt OnHealthChange = new GameTypes.UnityEventInt();

    [Header("Controls")]
    public List<string> controls = new List<string>(){"Turn", "Move Forward", "Fire", "Pause", "Slow Down"};
    private bool canPause = true;
    
    [Header("Movement Properties")]
    [Range(1f, 10f)]
    public float speed = 1f;
    [Range(0f, 10f)]
    public float turnSpeed = 0.5f;
    [Range(5, 50)]
    public int maxSpeed = 50;
    public Vector3 respawn;
    public Dictionary<string, bool> abilities = new Dictionary<string, bool>(){{"Reverse", false}, {"Scan", false}};

    public bool canMove = true;
    private float currentPower;
    private bool currentReverse;
    private float currentTurnPower;
    [System.NonSerialized]
    public Rigidbody2D rb;

    [Header("Weapon Properties")]
    public GameObject projectile;
    [Range(100, 1000)]
    public int fireSpeed = 700;
    [Range(0, 5)]
    public int fireRate = 3;
    [Range(5f, 20f)]
    public float pushBack = 10f;
    private float lastFire;
    [System.NonSerialized]
    public bool canFire = true;

    [System.NonSerialized]
    public bool invincible = false;

    private void Move(float power, bool reversing)
    {
        if(power > 0)
        {
            rb.AddForce(power * speed * transform.up);
        }
        Debug.Log(abilities["Reverse"]);
        if (abilities["Reverse"] && reversing)
        {
            rb.AddForce(-0.5f * speed * transform.up);
        }

        if (rb.velocity.x > maxSpeed)
        {
            rb.velocity = new Vector2(maxSpeed, rb.velocity.y);
        }
        else if (rb.velocity.x < -maxSpeed)
        {
            rb.velocity = new Vector2(-maxSpeed ,rb.velocity.y);
        }
        if (rb.velocity.y > maxSpeed)
        {
            rb.velocity = new Vector2(rb.velocity.x ,maxSpeed);
        }
        else if (rb.velocity.y < -maxSpeed)
        {
            rb.velocity = new Vector2(rb.velocity.x, -maxSpeed);
        }
    }

    private void Rotate(float power)
    {
        transform.Rotate(0f, 0f, power * turnSpeed * -1f);
    }

    private void Fire()
    {
        if (Time.time - lastFire > fireRate)
        {
            GameObject projectileInstance = Instantiate(projectile, transform.position, transform.rotation);
            projectileInstance.GetComponent<Rigidbody2D>().AddForce(fireSpeed * transform.up);
            projectileInstance.GetComponent<Projectile>().parentType = "Player";
            lastFire = Time.time;
            if (projectileInstance.GetComponent<Projectile>().trishot)
            {
                projectileInstance.transform.GetChild(0).gameObject.GetComponent<Rigidbody2D>().AddForce(fireSpeed * transform.up);
                projectileInstance.transform.GetChild(1).gameObject.GetComponent<Rigidbody2D>().AddForce(fireSpeed * transform.up);
                rb.AddForce(pushBack * transform.up * -3);
            }
            else
            {
                rb.AddForce(pushBack * transform.up * -1);
            }

        }
    }

    public IEnumerator Invincibility()
    {
        invincible = true;

        for (float i = 0; i < 1; i += 0.1f)
        {
            GetComponent<SpriteRenderer>().enabled = !GetComponent<SpriteRenderer>().enabled;
            yield return new WaitForSeconds(0.1f);
        }

        GetComponent<SpriteRenderer>().enabled = true;
        invincible = false;
        
        yield break;
    }

    public void AddAbility(string name) 
    {
        if (abilities.ContainsKey(name))
        {
            abilities[name] = true;
        }
    }

    public void AddHealth(int amount)
    {
        health += amount;
        if (health > maxHealth)
        {
            health = maxHealth;
        }
        OnHealthChange.Invoke(health);
    }

    public void HealthCheck()
    {
        if (invincible)
        {
            health += 1;
        }
        else
        {
            if (health != 0)
            {
                StartCoroutine(Invincibility());
            }
        }
        if (health == 0)
        {
            OnHealthChange.Invoke(health);
            gm.Death();
            Destroy(gameObject);
            
        }

        if (currentMode == Mode.MainGame)
        {
            OnHealthChange.Invoke(health);
        }
    }

    public void DestroyRespawn()
    {
        Instantiate(gameObject, respawn, Quaternion.identity);
        Destroy(gameObject);
    }
    private void Awake()
    {
    }
    private void Start() {
        rb = GetComponent<Rigidbody2D>();
        lastFire = Time.time - fireRate;
        if (currentMode == Mode.MainGame)
        {
            OnHealthChange.Invoke(health);
        }
        if (currentMode == Mode.Training)
        {
            canFire = false;
            if (gameObject.name != "Player")
            {
                gameObject.name = "Player";
            }
        }
        
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
    private void Update() {
        // Check for movement
        currentPower = Input.GetAxis(controls[1]);
        currentReverse = Input.GetButton(controls[4]);
        currentTurnPower = Input.GetAxis(controls[0]);

        if (Input.GetButton(controls[2]) && canFire && canMove)
        {
            Fire();
        }

        if(Input.GetKeyDown(KeyCode.Escape)) 
        {
            #if UNITY_EDITOR
                UnityEditor.EditorApplication.isPlaying = false;
            #else
                Application.Quit();
            #endif
        }


    }
    private void FixedUpdate() {

        if (canMove)
        {
            Move(currentPower, currentReverse);
            Rotate(currentTurnPower);
        }
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "Enemy")
        {
            health -= 1;
            HealthCheck();
            return;
        }
        if (col.gameObject.tag == "Credit")
        {
            credits = credits + Random.Range(1,5);
            gm.UpdateCredits(credits);
            Destroy(col.gameObject);
        }
    }
}
