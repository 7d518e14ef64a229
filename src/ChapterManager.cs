/*
 * Drives the chapter select screen. Start shows a lock overlay for every chapter the player has
 * not unlocked and clears the saved music time. A chapter button calls SetCurrentChapter, which
 * stores the chapter and loads LevelsMenu with a click sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChapterManager : MonoBehaviour
{
    public GameObject[] chaptersLocked;
    public Sound buttonSound;

    // Use this for initialization
    void Start () {

        //Poner los capitulos en bloqueados desde el que tenemos que estar
        for (int i = 0;i < chaptersLocked.Length; i++)
        {
            // Indices from unlockedChapters upward get locked: with 2, overlays 2 and higher turn
            // on. Lower indices are left as they are in the scene.
            if(PlayerStatsManager.Instance.playerStats.unlockedChapters <= i)
            {
                chaptersLocked[i].SetActive(true);
            }
        }

        // Resets the "MusicTime" value that GameManager.GameOver writes.
        PlayerPrefs.SetFloat("MusicTime", 0.0f);
    }

    public void SetCurrentChapter(int currentChapter)
    {
        PlayerStatsManager.Instance.CurrentChapter = currentChapter;
        GameSceneManager.Instance.LoadSceneWithSound("LevelsMenu", buttonSound);
    }

    private IEnumerator DisableGameObjectCoroutine(GameObject go, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        go.SetActive(false);
    }
}
