/*
 * Pauses the game when the scene starts and types out a list of sentences one character per frame.
 * Each call to the public DisplayNextSentence moves on one sentence. When the queue empties, the
 * dialogue box is hidden, the game UI is shown, time resumes, GameStatus loads the score text and,
 * if fixMouse is set, the cursor is locked and hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour {
    [SerializeField]
    private Text dialogueText;
    [SerializeField]
    private GameObject dialogue;
    [SerializeField]
    private GameObject ui;
    [TextArea(0, 10)]
    [SerializeField]
    private string[] sentences;
    [SerializeField]
    private bool fixMouse;

    private Queue<string> sentence = new Queue<string>();

    private void Start() {
        Time.timeScale = 0;
        StartDialogue();
    }

    private void StartDialogue() {
        sentence.Clear();

        foreach (string item in sentences) {
            sentence.Enqueue(item);
        }

        DisplayNextSentence();
    }

    public void DisplayNextSentence() {
        if (sentence.Count == 0) {
            EndDialogue();
            return;
        }

        // Stopping the current typer first means advancing mid-sentence cuts straight to the next
        // sentence.
        StopAllCoroutines();
        StartCoroutine(TypeSentence(sentence.Dequeue()));
    }

    IEnumerator TypeSentence(string sentence) {
        dialogueText.text = "";
        foreach (char letter in sentence.ToCharArray()) {
            dialogueText.text += letter;
            yield return null;
        }
    }

    private void EndDialogue() {
        dialogue.SetActive(false);
        ui.SetActive(true);
        
        Time.timeScale = 1;
        FindObjectOfType<GameStatus>().LoadScore();
        
        if (fixMouse) {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }
}
