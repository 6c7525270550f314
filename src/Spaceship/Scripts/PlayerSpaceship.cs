/*
 * Flies the player ship in the space scene. It drifts right at 0.25 units per second like the
 * camera, moves on the Vertical axis inside a clamped band and fires on clicks with a cooldown.
 * Once either ship is dead all control stops and only the drift is left. Alien bullets play the
 * damage trigger and cost a life through PlayerHealth.
 */
using UnityEngine;

public class PlayerSpaceship : MonoBehaviour {
    public Animator animator;

    private PlayerHealth playerHealth;

    private AlienSpaceship alienSpaceship;

    private float minY = -0.5f;
    private float maxY = 0.3f;

    public bool alive = true;
    private float speed = 1.5f;
    private float fireRate = 0.25f;
    private float nextFireTime = 0.25f;

    [SerializeField]
    private Transform firePoint;
    [SerializeField]
    private GameObject bullet;

    private void Start() {
        animator = GetComponent<Animator>();

        playerHealth = GetComponent<PlayerHealth>();

        alienSpaceship = FindObjectOfType<AlienSpaceship>();
    }

    private void Update() {
        if (Time.timeScale != 0) {
            if (alienSpaceship.alive) {
                if (alive) {
                    if (nextFireTime < Time.time && Input.GetMouseButtonDown(0)) {
                        nextFireTime = Time.time + fireRate;
                        Instantiate(bullet, firePoint.position, firePoint.rotation);
                    }
                }
            }
        }
    }

    private void FixedUpdate() {
        if (Time.timeScale != 0 && alienSpaceship.alive && alive) {
            // The y clamp applies before the input step, so the ship can sit one step past minY or
            // maxY.
            transform.position = new Vector2(transform.position.x + (0.25f * Time.deltaTime), Mathf.Clamp(transform.position.y, minY, maxY) + (Input.GetAxisRaw("Vertical") * speed * Time.fixedDeltaTime));
        } else {
            transform.position = new Vector2(transform.position.x + (0.25f * Time.deltaTime), transform.position.y);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (alienSpaceship.alive && alive && collision.gameObject.tag.Equals("AlienBullet")) {
            animator.SetTrigger("Damaged");
            playerHealth.TakeLive();
        }
    }
}
