/*
 * Keeps the score across scene loads on one surviving object and writes it to a Text found by the
 * name Score; LoadScore must run before UpdateScore.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStatus : MonoBehaviour {
    private int score;
    private Text scoreText;

    private static GameStatus _instance;
    public static GameStatus Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<GameStatus>();
            }
            
            return _instance;
        }
    }

    private void Awake() {
        // Any later copy, such as one placed in a newly loaded scene, destroys itself so the first
        // copy keeps its score.
        if (FindObjectsOfType<GameStatus>().Length > 1) {
            Destroy(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
        }
    }

    public void LoadScore() {
        scoreText = GameObject.Find("Score").GetComponent<Text>();
        scoreText.text = "SCORE: " + score;
    }

    public void UpdateScore(int points) {
        score += points;
        scoreText.text = "SCORE: " + score;
    }
}
