/*
 * Drives the alien ship. It drifts right at 0.25 units per second like the camera, fires at the
 * player ship on a timer and jitters vertically inside a clamped band. Every moveRate seconds it
 * toggles between drifting flat and moving vertically, with the step picked by Random.Range(-1,
 * 2), which yields -1, 0 or 1. Player bullets that hit it are passed on to AlienHealth.TakeDamage.
 */
using UnityEngine;

public class AlienSpaceship : MonoBehaviour {
    public bool alive = true;
    public Animator animator;

    private AlienHealth alienHealth;

    private PlayerSpaceship playerSpaceship;

    private float fireRate = 0.5f;
    private float nextFireTime;
    private float moveRate = 0.35f;
    private float nextMoveTime;
    private float minY = -0.5f;
    private float maxY = 0.3f;

    private bool moveVertically;
    private int movement;

    [SerializeField]
    private Transform firePoint;
    [SerializeField]
    private GameObject bullet;

    private void Start() {
        animator = GetComponent<Animator>();
        alienHealth = GetComponent<AlienHealth>();

        playerSpaceship = FindObjectOfType<PlayerSpaceship>();
    }

    private void FixedUpdate() {
        if (Time.timeScale != 0 && alive) {
            if (nextFireTime < Time.time && playerSpaceship.alive) {
                nextFireTime = Time.time + fireRate;
                Instantiate(bullet, firePoint.position, firePoint.rotation);
            }
            if (nextMoveTime < Time.time) {
                moveVertically = !moveVertically;
                nextMoveTime = Time.time + moveRate;
                movement = Random.Range(-1, 2);
            }
            if (moveVertically) {
                // The clamp applies to the current y before the step is added, so y can pass the
                // band by one step before being pulled back on the next frame.
                transform.position = new Vector2(transform.position.x + (0.25f * Time.deltaTime), Mathf.Clamp(transform.position.y, minY, maxY) + (0.75f * movement * Time.deltaTime));
            } else {
                transform.position = new Vector2(transform.position.x + (0.25f * Time.deltaTime), transform.position.y);
            }
        } else {
            transform.position = new Vector2(transform.position.x + (0.25f * Time.deltaTime), transform.position.y);
        }    
    }
    private void OnCollisionEnter2D(Collision2D collision) {
        if (alive && playerSpaceship.alive && collision.gameObject.tag.Equals("PlayerBullet")) {
            alienHealth.TakeDamage();
        }
    }
}
