using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialoguesManager : MonoBehaviour
{
    public Text dialogueText;
    public GameObject poeExclamation;
    public GameObject speakerStandBy;
    public GameObject speakerTalking;
    public GameObject buttonRaven;

    /// <summary>
    /// Runs from 0 to 4, so each chapter has five lines.
    /// </summary>
    private int indexOfDialogues;
    private Animator textAnimator;
    private AudioSource dialoguesAudioSource;
    
    // Use this for initialization
    void Start()
    {
        dialoguesAudioSource = GetComponent<AudioSource>();
        indexOfDialogues = 0;
        textAnimator = dialogueText.gameObject.GetComponent<Animator>();
        if (PlayerStatsManager.Instance.CurrentChapter == 0)
        {
            StartCoroutine(ActiveGameObjectCoroutine(poeExclamation, 3f));
        }
        StartCoroutine(GramophoneStartTalkingCoroutine(4f));

        if (FindObjectOfType<AnalyticsManager>())
        {
            FindObjectOfType<AnalyticsManager>().SendFinalLevelCustomEvent(PlayerStatsManager.Instance.CurrentChapter);
        }
    }

    public void ChangeToNextDialogue()
    {
        textAnimator.SetBool("TextOut", true);
        buttonRaven.SetActive(false);

        if (dialoguesAudioSource.isPlaying)
        {
            dialoguesAudioSource.Stop();
        }

        // Index 4 means the fifth line is already on screen, so this press ends the dialogue
        // instead of advancing.
        if (indexOfDialogues == 4)
        {
            GameObject.Find("WhiteFadeOut").GetComponent<Animator>().enabled = true;
            GameSceneManager.Instance.LoadSceneAfterTime("StoryEnd", 1f);
        }
        else
        {
            poeExclamation.SetActive(false);
            speakerStandBy.SetActive(true);
            speakerTalking.SetActive(false);
            indexOfDialogues++;
            StartCoroutine(GramophoneStartTalkingCoroutine(0.75f));
        }
    }

    private IEnumerator GramophoneStartTalkingCoroutine(float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);
        if (!dialoguesAudioSource.isPlaying)
        {
            dialoguesAudioSource.Play();
        }

        // The raven button returns 0.75 s after each line appears, so the line cannot be skipped
        // straight away.
        StartCoroutine(ActiveGameObjectCoroutine(buttonRaven, 0.75f));
        speakerStandBy.SetActive(false);
        speakerTalking.SetActive(true);
        textAnimator.SetBool("TextOut", false);
        // Example: chapter 2 and index 3 build the key "Dialogue2_03".
        dialogueText.text = I2.Loc.ScriptLocalization.Get("Dialogue" + PlayerStatsManager.Instance.CurrentChapter + "_0" + indexOfDialogues);
        dialogueText.gameObject.SetActive(true);

    }

    private IEnumerator ActiveGameObjectCoroutine(GameObject go, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        go.SetActive(true);
    }

    private IEnumerator DeactiveGameObjectCoroutine(GameObject go, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        go.SetActive(false);
    }
}
