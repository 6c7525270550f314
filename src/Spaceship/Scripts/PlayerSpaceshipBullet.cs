/*
 * Sends a player bullet straight right at 1.5 units per second and removes it on touching anything
 * not tagged Player, or after 2.5 seconds.
 */
using System.Collections;
using UnityEngine;

public class PlayerSpaceshipBullet : MonoBehaviour {
    private float speed = 1.5f;

    private Rigidbody2D rigidBody;

    private void Start() {
        rigidBody = GetComponent<Rigidbody2D>();

        rigidBody.velocity = Vector2.right * speed;

        StartCoroutine("DestroyBullet");
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        // Damage to the alien ship is applied by AlienSpaceship's own collision handler, not here.
        if (collision.gameObject.tag == "Alien") {
            Destroy(gameObject);
        } else if (collision.gameObject.tag != "Player") {
            Destroy(gameObject);
        }
    }

    private IEnumerator DestroyBullet() {
        yield return new WaitForSeconds(2.5f);
        Destroy(gameObject);
    }
}
