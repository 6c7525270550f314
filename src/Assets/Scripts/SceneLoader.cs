/*
 * Loads the Planet, Space or Menu scene by name, or quits; going to the menu also destroys the
 * GameStatus component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {
    public void LoadPlanet() {
        SceneManager.LoadScene("Planet");
    }

    public void LoadSpace() {
        SceneManager.LoadScene("Space");
    }

    public void LoadMenu() {
        SceneManager.LoadScene("Menu");
        Destroy(FindObjectOfType<GameStatus>());
    }

    public void QuitGame() {
        Application.Quit();
    }
}
