/*
 * Holds the game state that other scripts reach through the static Instance: score, lives and a
 * saved high score. It redraws the labels, toggles pause with Escape, and shows end-screen objects
 * on loss or win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour
{
    /// <summary>
    /// The first Game to wake claims this slot; any later copy destroys its own GameObject, so
    /// callers always reach the first one.
    /// </summary>
    public static Game Instance;
    public GameObject Text_Gameover;
    public GameObject Player;
    public GameObject button_Retry;    
    public GameObject Text_Win;
    public GameObject MainMenu;
    public GameObject GamePause;
    public GameObject Quit;
    public GameObject ball;

    public TMP_Text scoreText;
    public TMP_Text HighScoreText;
    public TMP_Text Lives;
    
    public int highScore;
    public int score;

    public int lives = 5;
    public bool isPaused = false;
    void Awake()
    {
        Application.targetFrameRate = 60;
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public void retry()
    {
        Time.timeScale = 1;
        // Time scale is reset first because pause and end screens leave it at 0;
        // Menu_Manager.StartGame loads this same scene index.
        SceneManager.LoadScene(1);
    }

    public void returnMainMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    public void returnQuit()
    {
        Application.Quit();
    }

    public void Update()
    {
        
            // The stored high score is reread, raised if the current score beats it, and written
            // back every frame, so a new record persists without a separate save call.
            highScore = PlayerPrefs.GetInt("highScore");
            if (score > highScore)
            {
                highScore = score;
            }
            PlayerPrefs.SetInt("highScore", highScore);

            // -----------------------------------------------------------------------------------
            //  ---------------------- Lives and HighScore Display ----------------------
            Lives.text = "LIFE: " + lives.ToString();
            HighScoreText.text = "High Score: " + highScore.ToString();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePause(); 
        }
    }

    /// <summary>
    /// Time scale 0 halts physics and scaled timers, so play freezes behind the pause panel until
    /// Escape is pressed again.
    /// </summary>
    private void TogglePause()
    {
        isPaused = !isPaused;
        GamePause.SetActive(isPaused);

        if (isPaused)
        {
            Time.timeScale = 0f; 
            Debug.Log("Jeu en pause");
            
        }
        else
        {
            Time.timeScale = 1f; 
            Debug.Log("Jeu repris");

        }
    }
    public void ADDlife()
    {
        lives += 1;
    }

    public void AddScore(int Points)
    {
        score += Points;
        scoreText.text = "Score: " + score.ToString();
    }
    /// <summary>
    /// Blinks the player off and on twice over 0.7 seconds of scaled time.
    /// </summary>
    IEnumerator joueurtoucher()
    {
        Player.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        Player.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        Player.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        Player.SetActive(true);
    }
    public void LoseLife()
    {
        lives -= 1;
        StartCoroutine(joueurtoucher());
      
        // Only an exact zero ends the game; Player and ball are destroyed before the end screen
        // appears.
        if (lives == 0)
        {
            Destroy(Player);
            Destroy(ball);
            GameOver();
        }
    }
    public void GameOver()
    {
        // Freezing time stops play behind the end screen. retry and the menu set it back to 1.
        Time.timeScale = 0;
        Text_Gameover.SetActive(true);
        button_Retry.SetActive(true);
        MainMenu.SetActive(true);
        Quit.SetActive(true);
        score = 0;
    }
    public void Win()
    {
        Time.timeScale = 0;
        button_Retry.SetActive(true);
        Text_Win.SetActive(true);
        MainMenu.SetActive(true);
        Quit.SetActive(true);
    }
}
