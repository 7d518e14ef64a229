/*
 * Picks the gameplay scene for the current chapter and level stored in PlayerStatsManager and
 * loads it asynchronously. The first entry into chapter 0 or chapter 1 goes to that chapter's
 * tutorial scene instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadingLevel : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(LoadLevelSceneCoroutine());        
    }

    private string GetLevelNameToLoad(int currentChapter)
    {
        // Level 4 of each chapter loads that chapter's boss scene and every other level loads the
        // chapter's shared level scene; a chapter outside 0 to 4 falls back to the first chapter's
        // level scene.
        switch (currentChapter)
        {
            case 0: if (PlayerStatsManager.Instance.CurrentLevelOfChapter == 4) return "Orangutan";
                return "LevelParis";
            case 1: if (PlayerStatsManager.Instance.CurrentLevelOfChapter == 4) return "Automata";
                return "LevelLondon";
            case 2: if (PlayerStatsManager.Instance.CurrentLevelOfChapter == 4) return "AnnabelLee";
                return "LevelSea";
            case 3: if (PlayerStatsManager.Instance.CurrentLevelOfChapter == 4) return "Bestia";
                return "LevelMaelstrom";
            case 4: if (PlayerStatsManager.Instance.CurrentLevelOfChapter == 4) return "Templario";
                return "LevelCastle";
            default: return "LevelParis";
        }
    }

    private IEnumerator LoadLevelSceneCoroutine()
    {
        string sceneToLoad = string.Empty;
        
        if(PlayerStatsManager.Instance.CurrentChapter == 0 && !PlayerStatsManager.Instance.IsTutorial1Completed)
        {
            sceneToLoad = "Tutorial";
            // The tutorial is marked complete and saved before its scene loads, so the next entry
            // into this chapter goes straight to the level.
            PlayerStatsManager.Instance.SetTutorial1Completed();
        }
        else if (PlayerStatsManager.Instance.CurrentChapter == 1 && !PlayerStatsManager.Instance.IsTutorial2Completed)
        {
            sceneToLoad = "Tutorial2";
            PlayerStatsManager.Instance.SetTutorial2Completed();
        }
        else
        {
            sceneToLoad = GetLevelNameToLoad(PlayerStatsManager.Instance.CurrentChapter);
        }
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
