/*
 * Ends a normal level when the player reaches this wall. It marks level generation as finished,
 * disables the player's collider and starts the white fade. It plays the victory sound if the
 * collected word matches the level's word, then after 0.25 seconds ends the level and loads
 * ScoreLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndLevelWall : MonoBehaviour {

    public Sound victorySound;

    private Animator whiteFadeOutAnimator;

    string currentLevelWord;

    WaitForSeconds endLevelDelay;


	// Use this for initialization
	void Start () {
        whiteFadeOutAnimator = GameObject.Find("WhiteFadeOut").GetComponent<Animator>();
        endLevelDelay = new WaitForSeconds(0.25f);
        // Uses the same key format as WordManager and ScoreLevelManager, so chapter 1 phrase 2
        // reads Word_1_2 and all three compare against one word.
        currentLevelWord = I2.Loc.ScriptLocalization.Get("Word_" + PlayerStatsManager.Instance.CurrentChapter + "_" + PlayerStatsManager.Instance.IndexOfCurrentPhrase);
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Player")) {
            GameManager.Instance.IsLevelGenerationEnded = true;
            // disabling player
            collision.gameObject.GetComponent<Collider2D>().enabled = false;
            
            // Show end level effects
            StartEndLevelEffects();

            CheckIfPlayerWins();

            // starting coroutine for end level animation 
            StartCoroutine(EndLevelCoroutine());
        }
    }
	
    private void StartEndLevelEffects() {
        whiteFadeOutAnimator.enabled = true;
    }

    private void CheckIfPlayerWins() {
        // Plays only on an exact match, and only when a MenusMusicManager exists.
        if (PlayerStatsManager.Instance.WordPickedUpByPlayer == currentLevelWord && MenusMusicManager.Instance != null) {
            MenusMusicManager.Instance.PlayPersistentSound(victorySound);
        }
    }

    IEnumerator EndLevelCoroutine() {
        yield return endLevelDelay;
        GameManager.Instance.EndLevel();

        GameSceneManager.Instance.LoadSceneAfterTime("ScoreLevel", 1.3f);
    }
}
