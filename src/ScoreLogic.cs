/*
 * Keeps the current score and high score. Both are loaded from PlayerPrefs in Start, saved after
 * each increase and shown in the two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreLogic : MonoBehaviour
{
    private int score;
    private int highScore;
    public Text scoreUI;
    public Text highScoreUI;

    private void Start()
    {
        score = PlayerPrefs.GetInt("Score", 0);
        highScore = PlayerPrefs.GetInt("HighScore", 0);

        UpdateScoreUI();
        UpdateHighScoreUI();
    }

    public void IncreaseScore(int amount)
    {
        score += amount;
        PlayerPrefs.SetInt("Score", score);
        UpdateScoreUI();

        CheckHighScore();
    }
    
    public void CheckHighScore()
    {
        // Uses >=, so equalling the high score also rewrites and saves it. This is the only Save
        // call in this class.
        if (score >= highScore)
        {
            highScore = score;
            PlayerPrefs.SetInt("HighScore", highScore);
            PlayerPrefs.Save();
            UpdateHighScoreUI();
        }
    }

    private void UpdateScoreUI()
    {
        scoreUI.text = score.ToString();
    }

    private void UpdateHighScoreUI()
    {
        highScoreUI.text = "HS: " + highScore.ToString();
    }
}
