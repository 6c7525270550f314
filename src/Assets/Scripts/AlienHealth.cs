/*
 * Counts down an alien's hit points and, on death, plays a death animation and adds its points to
 * the shared score. TakeDamage branches on whether the same object carries AlienMovement (a ground
 * alien) or AlienSpaceship (the ship). A dead ground alien is frozen and loses its collider, then
 * after a short delay it spawns a drop and is deactivated. The ship hides heart icons as it is
 * hit, and on death it explodes and shows the win screen.
 */
using System.Collections;
using UnityEngine;

public class AlienHealth : MonoBehaviour {
    
    [SerializeField]
    private int health = 1;
    [SerializeField]
    private int points = 1;
    [SerializeField]
    private GameObject win;
    [SerializeField]
    private GameObject[] hearts;
    [SerializeField]
    private GameObject[] drops;
    
    private AlienMovement alienMovement;
    private AlienSpaceship alienSpaceship;
    private BoxCollider boxCollider;
    private Rigidbody rigidBody;

    private IEnumerator DestroyAlien() {
        rigidBody = GetComponent<Rigidbody>();
        rigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
        boxCollider = GetComponent<BoxCollider>();
        boxCollider.enabled = false;

        yield return new WaitForSeconds(0.75f);
        
        // With fewer than 3 player lives any drop prefab may spawn; at 3 lives only drops[0] is
        // used, so drops needs at least one entry.
        if (FindObjectOfType<PlayerHealth>().CheckLives() < 3) {
            Instantiate(drops[Random.Range(0, drops.Length)], transform.position, transform.rotation);
        } else {
            Instantiate(drops[0], transform.position, transform.rotation);
        }
        
        gameObject.SetActive(false);
    }

    public void TakeDamage() {
        health--;

        if (health > 0) {
            if (TryGetComponent(out alienSpaceship)) {
                // Hearts are indexed by the health left, so going from 3 to 2 hides hearts[2];
                // hearts needs as many entries as the starting health.
                hearts[health].SetActive(false);
            }
        } else if (health <= 0) {
            if (TryGetComponent(out alienMovement)) {
                alienMovement.alive = false;
                alienMovement.animator.SetTrigger("Dead");
                StartCoroutine(DestroyAlien());
            } else if (TryGetComponent(out alienSpaceship)) {
                hearts[health].SetActive(false);
                alienSpaceship.alive = false;
                alienSpaceship.animator.SetTrigger("Explosion");
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                win.SetActive(true);
            }
            
            FindObjectOfType<GameStatus>().UpdateScore(points);
        }
    }
}
