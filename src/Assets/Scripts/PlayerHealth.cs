/*
 * Tracks lives for either player type, with heart icons indexed by the lives left. A hit is
 * ignored for half a second after the previous one. Above zero, a hit hides a heart; for the
 * on-foot player it also plays the damage trigger and revives a player killed by spikes at a fixed
 * point. At zero it plays a death or explosion animation and shows the game-over screen. AddLive
 * raises lives up to 3 and shows the matching heart.
 */
using System.Collections;
using UnityEngine;

public class PlayerHealth : MonoBehaviour {
    [SerializeField]
    private int lives = 1;
    PlayerController playerController;
    PlayerSpaceship playerSpaceship;

    [SerializeField]
    private GameObject gameOver;
    [SerializeField]
    private GameObject[] hearts;

    private bool damaged;
    
    private IEnumerator TimeToRest() {
        yield return new WaitForSeconds(0.5f);
        damaged = false;
    }

    public void TakeLive() {
        if (!damaged) {
            damaged = true;
            StartCoroutine(TimeToRest());
            
            lives -= 1;

            if (lives > 0) {
                // Going from 3 lives to 2 hides hearts[2].
                hearts[lives].SetActive(false);

                if (TryGetComponent(out playerController)) {
                    playerController.animator.SetTrigger("Damaged");
                    
                    if (!playerController.alive) {
                        playerController.transform.position = new Vector3(4f, 2.4f, 0.03f);
                        playerController.alive = true;
                    }
                }
            } else if (lives == 0) {
                hearts[0].SetActive(false);
                
                if (TryGetComponent(out playerController)) {
                    playerController.alive = false;
                    playerController.animator.SetTrigger("Dead");
                    gameOver.SetActive(true);
                } else if (TryGetComponent(out playerSpaceship)) {
                    playerSpaceship.alive = false;
                    playerSpaceship.animator.SetTrigger("Explosion");
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                    gameOver.SetActive(true);
                }
            }
        }
    }

    public void AddLive() {
        if (lives < 3) {
            lives += 1;
            
            // From 1 life this shows hearts[1], and from 2 lives it shows hearts[2].
            if (lives == 3) {
                hearts[2].SetActive(true);
            } else {
                hearts[1].SetActive(true);
            }
        }
    }

    public int CheckLives() {
        return lives;
    }
}
