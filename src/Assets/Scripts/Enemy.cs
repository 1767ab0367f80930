/*
 * Runs one enemy's behaviour each physics step, chosen by its type. Turrets sweep until a sight
 * ray finds the player, then aim and fire; drones aim, dash, then brake to a stop; gunner drones
 * also fire while aiming; ram ships charge on sight until an edge ray ends the dash. The timers
 * lastFire and lastDash gate Fire and Dash, and droneDarting separates aiming from dashing.
 * HealthCheck removes the enemy through rm and may drop a credit. Drone types and HealthCheck read
 * rm, so it must be set before they run.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour {
    public enum EnemyType { Turret, Drone, GunnerDrone, RamShip, Rogue, SuperTurret }
    public EnemyType type;
    /// <summary>
    /// Drop chance in tenths per type: Turret 6 means Random.Range(0,10) yields 0–9 and values 0–5
    /// pass, so 60%. Every enum value has an entry, so the lookup in HealthCheck cannot miss.
    /// </summary>
    private Dictionary<EnemyType, int> credits = new Dictionary<EnemyType, int>() {{EnemyType.Turret,6}, {EnemyType.Drone,4}, {EnemyType.GunnerDrone,8}, {EnemyType.RamShip,5}, {EnemyType.Rogue,9}, {EnemyType.SuperTurret,8}};
    /// <summary>
    /// Hidden from the Inspector, so rm has to be assigned from code.
    /// </summary>
    [System.NonSerialized]
    public RoomManager rm;
    /// <summary>
    /// HealthCheck acts only when this equals exactly zero.
    /// </summary>
    public int health = 1;
    public GameObject credit;

    [Header("Vision")]
    public LayerMask ignore;
    /// <summary>
    /// Layers the ram ship's 5-unit ray looks for while dashing.
    /// </summary>
    public LayerMask edge;
    public float length = 7.5f;
    
    [Header("Movement")]
    private Rigidbody2D rb;
    public float speed;
    [Range(0.01f, 3f)]
    public float rotationSpeed;
    /// <summary>
    /// Sign of the idle sweep, picked at random in Start.
    /// </summary>
    private int rotationDirection = 1;

    [Header("Attack")]
    public GameObject projectile;
    public float fireSpeed;
    public float fireCooldown;
    public float dashCooldown;
    public float pushBack;
    private float lastFire;
    private float lastDash;
    // Drone Specific
    private bool droneDarting = false;
    /// <summary>
    /// Set only when a ram ship's dash ends at an edge, and never cleared afterwards, so the ship
    /// then brakes whenever it is not dashing.
    /// </summary>
    private bool slowDown = false;
    /// <summary>
    /// Latches the gunner drone's first sighting in each dash cycle.
    /// </summary>
    private bool foundPlayer = false;
    /// <summary>
    /// Atan2(x, y) measures the angle from +Y toward +X. Negating it about the z axis turns up
    /// toward the player: with the player directly right, diff=(1,0), the angle is 90 and z becomes
    /// -90. The turn is capped at rotationSpeed*2 degrees per call.
    /// </summary>
    private void LookAtPlayer(Transform player)
    {
        Vector3 diff = player.position - transform.position;
        float rot_Z = Mathf.Atan2(diff.x , diff.y) * Mathf.Rad2Deg;
        Quaternion newRot = new Quaternion();
        newRot.eulerAngles = -rot_Z * this.transform.forward;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, newRot, rotationSpeed * 2);
    }

    /// <summary>
    /// The cooldown check makes repeated calls harmless. Tagging the shot "Enemy" makes Projectile
    /// damage only the player.
    /// </summary>
    private void Fire(bool addPushback = false)
    {
        if (Time.time - lastFire > fireCooldown)
        {
            GameObject projectileInstance = Instantiate(projectile, transform.position, transform.rotation);
            projectileInstance.GetComponent<Rigidbody2D>().AddForce(fireSpeed * transform.up);
            projectileInstance.GetComponent<Projectile>().parentType = "Enemy";
            lastFire = Time.time;
            if (addPushback)
            {
                rb.AddForce(pushBack * -transform.up);
            }

        }
    }

    /// <summary>
    /// Sets velocity directly rather than adding force, so each dash starts at exactly speed.
    /// Resetting lastFire delays a gunner's next shot by a full cooldown from the dash.
    /// </summary>
    private void Dash()
    {
        rb.velocity = transform.up * speed;
        droneDarting = true;
        lastDash = Time.time;
        if (type == EnemyType.GunnerDrone)
        {
            lastFire = Time.time;
        }
    }

    public void HealthCheck()
    {
        if (health == 0)
        {
            // Runs before Destroy, while type and position are still readable.
            rm.DestroyEnemy(0, type.ToString());
            if (Random.Range(0, 10) < credits[type])
            {
                // The credit gets an integer rotation of 0–89 degrees and is parented to the room
                // manager's object.
                Instantiate(credit, transform.position, Quaternion.Euler(0,0,Random.Range(0,90))).transform.SetParent(rm.gameObject.transform);
            }
            Destroy(gameObject);
        }
    }
    private void Start() {
        rb = GetComponent<Rigidbody2D>();
        // Starting both timers now makes the first shot and dash wait a full cooldown.
        lastFire = Time.time;
        lastDash = Time.time;
        if (Random.Range(0f, 1f) <= 0.5f)
        {
            rotationDirection = -1;
        }
        else
        {
            rotationDirection = 1;
        }
    }
    private void FixedUpdate() {
        switch (type) {
            case EnemyType.Turret:
            case EnemyType.SuperTurret:
                // Casts along up only, so the player is found just when the sweep faces them.
                RaycastHit2D turretHit = Physics2D.Raycast(transform.position, transform.up, length, ignore);
                if (turretHit.transform != null && turretHit.transform.gameObject.name == "Player")
                {
                    LookAtPlayer(turretHit.transform);
                    Fire();
                }
                else
                {
                    // The idle sweep turns rotationSpeed degrees per physics step.
                    Vector3 turretRotation = transform.eulerAngles;
                    turretRotation += new Vector3(0, 0, rotationSpeed * rotationDirection);
                    transform.eulerAngles = turretRotation;
                }
                break;
            case EnemyType.Drone:
                if (rm.player != null)
                {
                    if (!droneDarting) // Pre-Dash
                    {
                        LookAtPlayer(rm.player.transform);

                        if (Time.time - lastDash > dashCooldown)
                        {
                            Dash();
                        }
                    }
                    else // Darting
                    {
                        // For the first half of dashCooldown the drone coasts. After that it
                        // re-aims and sheds 0.1 speed per step: at speed 10 it stops after 100
                        // steps.
                        if (Time.time - lastDash > dashCooldown / 2) // During Dash
                        {
                            LookAtPlayer(rm.player.transform);
                            rb.velocity = Vector2.MoveTowards(rb.velocity, new Vector2(0,0), 0.1f);
                        }
                        // Exact equality works because MoveTowards lands on the target once it is
                        // within the step.
                        if (rb.velocity == new Vector2(0,0))
                        {
                            droneDarting = false;
                        }
                    }
                }
                break;
            case EnemyType.GunnerDrone:
                if (rm.player != null)
                {
                    if (!droneDarting) // Pre-Dash
                    {
                        RaycastHit2D gunnerHit = Physics2D.Raycast(transform.position, transform.up, length, ignore);
                        if (gunnerHit.transform != null && gunnerHit.transform.gameObject.name == "Player")
                        {
                            // The first sighting restarts both timers, so firing and dashing wait
                            // full cooldowns from that moment. Firing and dashing themselves do
                            // not need the ray.
                            if (!foundPlayer)
                            {
                                foundPlayer = true;
                                lastFire = Time.time;
                                lastDash = Time.time;
                            }
                            
                        }

                        LookAtPlayer(rm.player.transform);

                        if (Time.time - lastFire > fireCooldown)
                        {
                            Fire();
                        }

                        if (Time.time - lastDash > dashCooldown)
                        {
                            Dash();
                            // Lets the next sighting restart the timers again.
                            foundPlayer = false;
                        }
                    }
                    else // Darting
                    {
                        if (Time.time - lastDash > dashCooldown / 2) // During Dash
                        {
                            LookAtPlayer(rm.player.transform);
                            rb.velocity = Vector2.MoveTowards(rb.velocity, new Vector2(0,0), 0.1f);
                        }
                        if (rb.velocity == new Vector2(0,0))
                        {
                            droneDarting = false;
                        }
                    }
                }
                break;
            case EnemyType.RamShip:
                if (!droneDarting)
                {
                    // Braking continues during the sweep, shedding 0.15 per step.
                    if (slowDown)
                    {
                        rb.velocity = Vector2.MoveTowards(rb.velocity, new Vector2(0,0), 0.15f);
                    }
                    RaycastHit2D ramHit = Physics2D.Raycast(transform.position, transform.up, length, ignore);
                    if (ramHit.transform != null && ramHit.transform.gameObject.name == "Player")
                    {
                        LookAtPlayer(ramHit.transform);
                        if (Time.time - lastDash > dashCooldown)
                        {
                            Dash();
                        }
                    }
                    else
                    {
                        Vector3 ramRotation = transform.eulerAngles;
                        ramRotation += new Vector3(0, 0, rotationSpeed * rotationDirection);
                        transform.eulerAngles = ramRotation;
                    }
                }
                else
                {
                    // During a charge the ship does not steer. The dash ends once an edge lies
                    // within 5 units ahead, and the leftover speed is braked off afterwards.
                    RaycastHit2D ramHit = Physics2D.Raycast(transform.position, transform.up, 5f, edge);
                    if (ramHit.transform != null)
                    {
                        droneDarting = false;
                        slowDown = true;
                    }
                }
                break;
            // Rogue has no behaviour here.
            case EnemyType.Rogue:
                break;
            // Reached only for values outside the six declared types.
            default:
                Debug.Log("Unimplemented enemy type!");
                break;
        }
    }
}
