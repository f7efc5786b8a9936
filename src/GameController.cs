/*
 * Holds the run's score, coin count and high-score text, and exposes them to other components
 * through the static controller set in Awake. Coins report through OnGotCoin, which adds to the
 * score and grants an extra life through CollectOneUp. SubmitScoreToHighScores pairs the current
 * score with initials and hands the pair to SimpleSaveLoad. GameOver plays the HUD's game-over
 * animation and, through CheckForComplete, schedules EndScreen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public static GameController controller;

    public int currentScore;
    public int highScore;
    public Text currentScoreText;
    public Text highScoreText;
    private int coinCount;
    public GameObject OneUp;

    public SimpleSaveLoad score;
    public Animator hudAnim;

    bool stall;

    public bool haveHighScore;

    public Color HighscoreColor;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        controller = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // The top entry is shown only when exactly five scores are saved; after sorting, index 4
        // is treated as the best score.
        if(SimpleSaveLoad.controller.savedScores.Count == 5)
        {
            SimpleSaveLoad.controller.Sort();
            highScoreText.text = "" + SimpleSaveLoad.controller.savedScores[4].score;
        }
    }

    public void SubmitScoreToHighScores(string t)
    {
        ScoreHolder scoreHolder = new ScoreHolder();

        // Empty text and the row's placeholder prompt are both stored as "000".
        if(t != "" && t != "-Tap Here-")
        {
            scoreHolder.Initials = t;
        } else
        {
            scoreHolder.Initials = "000";
        }

        scoreHolder.score = currentScore;

        SimpleSaveLoad.controller.SubmitScore(scoreHolder);
    }


    public void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnGotCoin(int s)
    {
        coinCount++;

        // The first extra life comes on the 101st coin, which leaves coinCount at 1, and each
        // later one comes 100 coins after that.
        if(coinCount > 100)
        {
            coinCount = coinCount - 100;

            CollectOneUp();
        }

        currentScore += s;
        currentScoreText.text = "" + currentScore;
        // With no saved scores yet, the running score is also shown as the high score.
        if(SimpleSaveLoad.controller.savedScores.Count <= 0)
        {
            highScoreText.text = "" + currentScore;
        }
    }

    public void CheckForComplete()
    {
        if(!stall)
        {
            hudAnim.Play("GameOverOpen");
            // EndScreen is called by name one second later; GameOver clears stall first, so it
            // always reaches this call.
            Invoke("EndScreen", 1f);
        }
    }

    public void GameOver()
    {
        hudAnim.Play("GameOverOpen");
        stall = false;
        CheckForComplete();
    }

    public void CollectOneUp()
    {
        AudioManager.controller.PlayOneUpSound();
        // Passing false keeps the prefab's local position, so the effect appears relative to the
        // player.
        Instantiate(OneUp, SlidingPlayer.player.transform, false);
        SlidingPlayer.player.Heal();
    }

    public void EndScreen()
    {
    }
}
