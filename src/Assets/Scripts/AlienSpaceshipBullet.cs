/*
 * Sends an enemy bullet toward the player ship and removes it on touching anything not tagged
 * Alien, or after 2.5 seconds.
 */
using System.Collections;
using UnityEngine;

public class AlienSpaceshipBullet : MonoBehaviour {
    private float speed = 1f;

    private Rigidbody2D rigidBody;
    private PlayerSpaceship player;

    private void Start() {
        rigidBody = GetComponent<Rigidbody2D>();
        player = FindObjectOfType<PlayerSpaceship>();

        // The direction is fixed at spawn, so the bullet does not follow the player afterward.
        rigidBody.velocity = (player.transform.position - transform.position).normalized * speed;

        StartCoroutine("DestroyBullet");
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.tag == "Player") {
            Destroy(gameObject);
        } else if (collision.gameObject.tag != "Alien") {
            Destroy(gameObject);
        }
    }

    private IEnumerator DestroyBullet() {
        yield return new WaitForSeconds(2.5f);
        Destroy(gameObject);
    }
}
