/*
 * Walks a ground alien back and forth along platforms and turns it toward the player when close.
 * Update caches the distance to the player and a ground-overlap test under the foot, and
 * FixedUpdate reads those cached results to choose a direction, set animator triggers and move
 * along x with z kept at 0. Facing is held both in isFacingRight and in the sign of the animator
 * child's x scale, and every turn flips them together. Movement stops while paused or once the
 * alien is dead, and the alien idles once the player is dead.
 */
using UnityEngine;

public class AlienMovement : MonoBehaviour {
    public bool alive = true;
    public Animator animator;

    [SerializeField]
    private PlayerController playerController;

    private float distance;
    private float speed = 0.5f;
    private float checkRadius = 0.065f;
    [SerializeField]
    private bool isFacingRight = true;
    private Collider[] isGroundAround = {};

    [SerializeField]
    private Transform groundCheck;
    [SerializeField]
    private LayerMask groundLayer;

    private void Start() {    
        animator = GetComponentInChildren<Animator>();
        playerController = FindObjectOfType<PlayerController>();
    }

    private void Update() {
        // Sampling stops while paused or once either side is dead, so FixedUpdate then works from
        // the last cached values.
        if (Time.timeScale != 0 && playerController.alive && alive) {
            distance = Vector2.Distance(playerController.transform.position, transform.position);
            isGroundAround = Physics.OverlapSphere(groundCheck.position, checkRadius, groundLayer);
        }
    }

    private void FixedUpdate() {
        if (Time.timeScale != 0 && alive) {
            if (playerController.alive) {
                // Within one unit of the player the alien chases, and with no ground under its
                // foot it idles in place rather than turning back.
                if (distance < 1) {
                    if (isGroundAround.Length > 0) {
                        if (transform.position.x < playerController.transform.position.x) {
                            animator.SetTrigger("Walk");
                            transform.position = new Vector3(transform.position.x + (speed * Time.deltaTime), transform.position.y, 0);
                            animator.transform.localScale = new Vector3(1, 1, 1);
                            isFacingRight = true;
                        } else if (transform.position.x > playerController.transform.position.x) {
                            animator.SetTrigger("Walk");
                            transform.position = new Vector3(transform.position.x + (-speed * Time.deltaTime), transform.position.y, 0);
                            animator.transform.localScale = new Vector3(-1, 1, 1);
                            isFacingRight = false;
                        }
                    } else {
                        animator.SetTrigger("Idle");
                    }
                } else {
                    // Farther away it patrols, and stepping off an edge (no ground hit) flips its
                    // direction, so it turns around at platform ends.
                    if (isGroundAround.Length > 0) {
                        if (isFacingRight) {
                            animator.SetTrigger("Walk");
                            transform.position = new Vector3(transform.position.x + (speed * Time.deltaTime), transform.position.y, 0);
                        } else {
                            animator.SetTrigger("Walk");
                            transform.position = new Vector3(transform.position.x + (-speed * Time.deltaTime), transform.position.y, 0);
                        }
                    } else {
                        isFacingRight = !isFacingRight;
                        animator.transform.localScale = new Vector3(-animator.transform.localScale.x, 1, 1);
                    }
                }
            } else {
                animator.SetTrigger("Idle");
            }
        }
    }

    private void OnCollisionEnter(Collision collision) {
        // Two aliens bumping into each other each turn around.
        if (collision.gameObject.tag == "Alien") {
            isFacingRight = !isFacingRight;
            animator.transform.localScale = new Vector3(-animator.transform.localScale.x, 1, 1);
        }
    }

    public void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(groundCheck.position, checkRadius);
    }
}
