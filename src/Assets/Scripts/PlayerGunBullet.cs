/*
 * Fires a player bullet toward the mouse cursor, damages an alien it hits, and removes it on
 * touching anything but the player, or after 2.5 seconds.
 */
using System.Collections;
using UnityEngine;

public class PlayerGunBullet : MonoBehaviour {
    private float speed = 3.5f;
    
    private Rigidbody rigidBody;

    private void Start() {
        rigidBody = GetComponent<Rigidbody>();

        Vector3 mouseDirection = (Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1.7f)) - transform.position).normalized;
        // The cast to Vector2 drops the z part, so the bullet moves only in the x-y plane.
        rigidBody.velocity = (Vector2)mouseDirection * speed;

        float angle = Mathf.Atan2(mouseDirection.y, mouseDirection.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(45, 0, angle);

        StartCoroutine("DestroyBullet");
    }

    private void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.tag == "Alien") {
            collision.gameObject.GetComponent<AlienHealth>().TakeDamage();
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
