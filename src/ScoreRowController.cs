/*
 * Shows one high-score row. When the current game's score beats this row and no row has taken the
 * new entry yet, it turns the row into the entry slot: it shows the current score in
 * HighscoreColor and enables the initials field. SetNewScoreInitials passes the entered initials
 * on to GameController. HighScoreViewer creates rows from the top down, so the first row with a
 * lower score takes the slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreRowController : MonoBehaviour
{
    Text PositionText;
    public Text ScoreField;
    public Text InitialsField;
    public InputField InitialInputField;

    public void Awake()
    {
        PositionText = GetComponent<Text>();
    }

    public void UpdateText(int score, string initials)
    {
        ScoreField.text = score.ToString();
        InitialsField.text = initials;

        // Awake does not run on an inactive object, so the Text is fetched here if it is still
        // missing.
        if(PositionText == null)
        {
            PositionText = GetComponent<Text>();
        }

        CheckHighScore();
    }

    public void CheckHighScore()
    {
        if(GameController.controller != null)
        {
            // Ties do not count, and haveHighScore lets only one row per GameController claim the
            // entry. Against rows of 500 and 300, a score of 400 takes the 300 row.
            if (int.Parse(ScoreField.text) < GameController.controller.currentScore && !GameController.controller.haveHighScore)
            {
                GameController.controller.haveHighScore = true;
                InitialInputField.enabled = true;
                InitialsField.text = "-Tap Here-";
                ScoreField.text = "" + GameController.controller.currentScore;
                PositionText.color = GameController.controller.HighscoreColor;
                ScoreField.color = GameController.controller.HighscoreColor;
                InitialsField.color = GameController.controller.HighscoreColor;
            }
            else
            {
                // A row left showing the prompt reverts to "AAA" and is locked.
                if (InitialsField.text == "-Tap Here-")
                {
                    InitialsField.text = "AAA";
                }
                InitialInputField.enabled = false;
            }
        } else
        {
            if (InitialsField.text == "-Tap Here-")
            {
                InitialsField.text = "AAA";
            }
            return;
        }
    }

    public void ForceUpperCase(string t)
    {
        InitialInputField.text = t.ToUpper();
    }

    public void SetNewScoreInitials(string t)
    {
        // An untouched prompt is saved as "AAA".
        if(t == "-Tap Here-")
        {
            t = "AAA";
        }
        GameController.controller.SubmitScoreToHighScores(t);
    }
}
