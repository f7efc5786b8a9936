/*
 * Opens the initials field once ScoreText shows the current score, and sends the field's text to
 * GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassInitialsToGameController : MonoBehaviour
{
    InputField inputField;
    Text visibleText;

    public Text ScoreText;

    private void Awake()
    {
        inputField = GetComponent<InputField>();
        visibleText = GetComponent<Text>();
    }

    private void Update()
    {
        // Checked every frame. int.Parse throws if ScoreText holds anything other than a plain
        // integer.
        if(int.Parse(ScoreText.text) == GameController.controller.currentScore)
        {
            visibleText.supportRichText = false;
            visibleText.text = "-TAP HERE-";
            inputField.enabled = true;
        }
    }

    public void SaveTextToScore(string t)
    {
        Debug.Log("Passing Info TO Gamecontroller");
        // The argument t is not used; the input field's own text is sent.
        GameController.controller.SubmitScoreToHighScores(inputField.text);
    }
}
