/*
 * Controls the on-foot player. A and D move the rigidbody along x within a clamped range and flip
 * the sprite and gun, and Space jumps when the ground sphere finds ground. Touching a wall while
 * airborne and holding A or D starts a speed-capped wall slide, and Space kicks the player off it.
 * Clicks fire through PlayerGun with a cooldown. Aliens and spikes cost lives through
 * PlayerHealth, pickups add a life or ammunition, and the spaceship trigger loads the space scene.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    private float minX = -8.6f;
    private float maxX = 100f;
    private Vector3 leftScale = new Vector3(-1, 1, 1);
    private Vector3 rightScale = new Vector3(1, 1, 1);
    private Vector3 leftGunPosition = new Vector3(-0.16f, 0.024f, 0.023f);
    private Vector3 rightGunPosition = new Vector3(0.16f, 0.024f, 0.023f);

    public bool alive = true;

    public Animator animator;

    private Rigidbody rigidBody;
    private PlayerHealth playerHealth;
    private PlayerGun playerGun;

    private const float speed = 1f;
    private const float jumpForce = 2.5f;
    private const float wallJumpForce = 1.75f;
    private float checkRadius = 0.065f;
    private float wallSlidingSpeed = 0.75f;
    private float fireRate = 0.25f;
    private float nextFireTime = 0.25f;

    private Collider[] isGrounded;

    [SerializeField]
    private Transform groundCheck;
    [SerializeField]
    private LayerMask groundLayer;

    private bool isTouchingLeftWall;
    private bool isTouchingRightWall;
    [SerializeField]
    private Transform wallCheck;
    private bool wallSliding;

    private void Start() {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        animator = GetComponentInChildren<Animator>();

        rigidBody = GetComponent<Rigidbody>();
        playerHealth = GetComponent<PlayerHealth>();
        playerGun = GetComponent<PlayerGun>();
    }

    private void Update() {
        if (Time.timeScale != 0) {
            if (alive) {
                // The click is read in Update because GetMouseButtonDown is true only on the frame
                // of the press and could be missed in FixedUpdate.
                if (nextFireTime < Time.time && Input.GetMouseButtonDown(0)) {
                    nextFireTime = Time.time + fireRate;
                    playerGun.Shot();
                }
            }
        }
    }

    void FixedUpdate() {
        if (Time.timeScale != 0) {
            if (alive) {
                if (Input.GetKey(KeyCode.D)) {
                    animator.transform.localScale = rightScale;
                    playerGun.gun.position = gameObject.transform.position + rightGunPosition;
                if (!wallSliding) {
                    animator.SetTrigger("Movement");
                }
                    if (!isTouchingRightWall) {
                        // The x value is clamped before the step is added, so the player can stand
                        // at most one step past minX or maxX. The x of rightScale (1) and of
                        // leftScale (-1) serves as the direction sign.
                        rigidBody.MovePosition(new Vector3(Mathf.Clamp(rigidBody.position.x, minX, maxX) + rightScale.x * speed * Time.fixedDeltaTime, rigidBody.position.y, 0));
                    }
                }

                if (Input.GetKey(KeyCode.A)) {
                    animator.transform.localScale = leftScale;
                    playerGun.gun.position = gameObject.transform.position + leftGunPosition;
                if (!wallSliding) {
                    animator.SetTrigger("Movement");
                }
                    if (!isTouchingLeftWall) {
                        rigidBody.MovePosition(new Vector3(Mathf.Clamp(rigidBody.position.x, minX, maxX) + leftScale.x * speed * Time.fixedDeltaTime, rigidBody.position.y, 0));
                    }
                }

                // The ground test is taken after the horizontal moves and is reused below for the
                // jump, idle and wall-slide checks.
                isGrounded = Physics.OverlapSphere(groundCheck.position, checkRadius, groundLayer);
                if (Input.GetKey(KeyCode.Space) && isGrounded.Length > 0) {
                    rigidBody.velocity = Vector3.up * jumpForce;
                } 

                if (!Input.GetKey(KeyCode.D) && !Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.Space) && isGrounded.Length > 0) {
                    animator.SetTrigger("Idle");
                }
                
                // The wall rays are cast after the moves, so the move guards above use the
                // previous step's results.
                isTouchingRightWall = Physics.Raycast(wallCheck.position, Vector3.right, 0.1f, groundLayer);
                isTouchingLeftWall = Physics.Raycast(wallCheck.position, Vector3.left, 0.1f, groundLayer);
                
                // A slide needs a wall on either side, no ground and A or D held; the downward
                // speed is capped at wallSlidingSpeed and upward speed is left alone.
                if ((isTouchingRightWall || isTouchingLeftWall) && isGrounded.Length == 0 && (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.A))) {
                    wallSliding = true;
                    animator.SetTrigger("Idle");
                    rigidBody.velocity = new Vector3(rigidBody.velocity.x, Mathf.Clamp(rigidBody.velocity.y, -wallSlidingSpeed, float.MaxValue), 0);
                } else if (!isTouchingRightWall && !isTouchingLeftWall && isGrounded.Length == 0) {
                    wallSliding = false;
                    animator.SetTrigger("Movement");
                } else if (!isTouchingRightWall && !isTouchingLeftWall) {
                    wallSliding = false;
                }
                
                if (Input.GetKey(KeyCode.Space) && wallSliding && isGrounded.Length == 0) {
                    // The kick's x is opposite to the sprite's facing, so facing right (scale x 1)
                    // gives the velocity (-1.75, 1.75, 1.75).
                    rigidBody.velocity = new Vector3(-animator.transform.localScale.x, 1, 1) * wallJumpForce;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision) {
        if (alive) {
            if (collision.gameObject.tag.Equals("Alien")) {
                playerHealth.TakeLive();
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (alive) {
            if (other.gameObject.tag.Equals("Heart")) {
                Destroy(other.gameObject);
                playerHealth.AddLive();
            } else if (other.gameObject.tag.Equals("Ammunition")) {
                Destroy(other.gameObject);
                playerGun.AddAmmunition();
            } else if (other.gameObject.tag.Equals("Spikes")) {
                alive = false;
                playerHealth.TakeLive();
            } else if (other.gameObject.tag.Equals("Spaceship")) {
                alive = false;
                FindObjectOfType<SceneLoader>().LoadSpace();
            }
        }
    }
}
