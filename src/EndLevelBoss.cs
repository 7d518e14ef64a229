/*
 * Runs the boss level's ending when the player touches this trigger. It disables the player's
 * collider, hides the Wall object, starts the heart and boss end animations, and plays the win and
 * death sounds. After a short coroutine delay it fades to white, ends the level and loads the next
 * scene. Start must find the BossAnimator-tagged object and the WhiteFadeOut object, because both
 * animators are used later without checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndLevelBoss : MonoBehaviour {

    public Sound endLevelDeathSound;
    public Sound endLevelWin;

    public Animator bossHeartAnimator;

    private Animator bossAnimator;

    private Animator whiteFadeOutAnimator;

    /// <summary>
    /// Built once in Start and reused by the coroutine, so no new wait object is allocated each
    /// time the trigger fires.
    /// </summary>
    private WaitForSeconds endLevelDelay;


	// Use this for initialization
	void Start () {
        bossAnimator = GameObject.FindGameObjectWithTag("BossAnimator").GetComponent<Animator>();

        whiteFadeOutAnimator = GameObject.Find("WhiteFadeOut").GetComponent<Animator>();
        endLevelDelay = new WaitForSeconds(0.25f);
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Player")) {
            // disabling player
            collision.gameObject.GetComponent<Collider2D>().enabled = false;
            GameObject.Find("Wall").SetActive(false);
            
            // Show end level effects
            StartEndLevelEffects();

            // starting coroutine for end level animation 
            StartCoroutine(EndLevelCoroutine());
        }
    }
	
    private void StartEndLevelEffects() {
        bossHeartAnimator.SetTrigger("HeartEnd");
        bossAnimator.SetTrigger("EndLevel");

        SoundManager.Instance.PauseGameplaySound();
        SoundManager.Instance.PlayFxSound(endLevelWin);
        SoundManager.Instance.PlayFxSound(endLevelDeathSound);
    }

    IEnumerator EndLevelCoroutine() {
        yield return endLevelDelay;
        whiteFadeOutAnimator.enabled = true;
        if (GameObject.Find("Buildings") != null) {
            GameObject.Find("Buildings").SetActive(false);
        }
        GameManager.Instance.EndLevel();


        // Chapter 4 loads ComicTheEnd and every other chapter loads Dialogues, both with a 2.5
        // wait.
        if (PlayerStatsManager.Instance.CurrentChapter == 4) {
            GameSceneManager.Instance.LoadSceneAfterTime("ComicTheEnd", 2.5f);
        } else {
            GameSceneManager.Instance.LoadSceneAfterTime("Dialogues", 2.5f);
        }
    }
}
