/*
 * Runs one level from countdown to game over. Start begins the countdown, caches the main camera's
 * Rigidbody2D and starts the gameplay music. The countdown then sets IsGameActive and shows the
 * word to complete. EndLevel stops play and the camera. GameOver saves the music position and
 * stats, hides the Pause object, starts a black fade and reloads the active scene 0.75 s later.
 * Instance is set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public static GameManager Instance;

    public GameObject textWordToComplete;

    [Range(1, 3)]
    public int startGameCountdown = 3;
    public Text startCountdownText;
    public Sound countdownSound;

    //Privates
    private bool isGameActive;
    public bool IsGameActive
    {
        get { return isGameActive; }
        set { isGameActive = value; }
    }

    private bool isLevelGenerationEnded;
    public bool IsLevelGenerationEnded
    {
        get { return isLevelGenerationEnded; }
        set { isLevelGenerationEnded = value; }
    }

    private bool isLaudanoActive;
    public bool IsLaudanoActive
    {
        get { return isLaudanoActive; }
        set { isLaudanoActive = value; }
    }

    WaitForSeconds gameOverDelay;

    private Rigidbody2D mainCameraRigidbody;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        gameOverDelay = new WaitForSeconds(0.75f);
        StartCoroutine(CountdownCoroutine(startGameCountdown));
        mainCameraRigidbody = Camera.main.GetComponent<Rigidbody2D>();
        GameplayMusicPlayer.Instance.PlayBackgroundMusic();
    }

    #region Game Manager functions

    public void PauseGame()
    {
        // WaitForSeconds uses scaled time, so both the countdown and the game-over delay stop
        // while timeScale is 0.
        Time.timeScale = 0.0f;
    }

    public void EndLevel()
    {
        isGameActive = false;
        // Zeroing the velocity stops the camera, which moves through its Rigidbody2D.
        mainCameraRigidbody.velocity = Vector2.zero;
    }

    public void GameOver()
    {
        //Save the current music time
        if (SoundManager.Instance.GetMusicAudioSource())
        {
            // Stores the music position under "MusicTime", the key that ChapterManager resets to
            // 0.
            PlayerPrefs.SetFloat("MusicTime", SoundManager.Instance.GetMusicAudioSource().time);
        }

        if(textWordToComplete != null)
        {
            textWordToComplete.SetActive(false);
        }

        SoundManager.Instance.StopGameplaySound();

        PlayerStatsManager.Instance.SavePlayerData();

        // GameObject.Find returns only active objects, so "Pause" and "BlackFadeOut" must be
        // active in the scene or these lines throw.
        GameObject.Find("Pause").SetActive(false);
        GameObject.Find("BlackFadeOut").GetComponent<Animator>().enabled = true;
        StartCoroutine(ResetLevelCoroutine());
    }

    private IEnumerator ResetLevelCoroutine()
    {
        yield return gameOverDelay;
        StartCoroutine(LoadLevelSceneCoroutine());
    }

    private IEnumerator LoadLevelSceneCoroutine()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);

        // Yields once per frame until the reloaded scene has finished loading.
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    private IEnumerator CountdownCoroutine(int countdownTime)
    {
        SoundManager.Instance.PlayFxSound(countdownSound);
        // Example: starting from 3, the text shows 3, 2 and 1 for one second each, and the game
        // becomes active about 3 s later.
        while (countdownTime > 0)
        {
            if(startCountdownText)
            {
                startCountdownText.text = countdownTime.ToString();
            }
            countdownTime--;
            yield return new WaitForSeconds(1f);
        }
        isGameActive = true;
        if(textWordToComplete)
        {
            textWordToComplete.SetActive(true);
        }
        if(startCountdownText)
        {
            startCountdownText.gameObject.SetActive(false);
        }
    }

    #endregion
}
