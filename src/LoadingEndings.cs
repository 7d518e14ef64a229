/*
 * Waits one and a half seconds after the scene starts, then asynchronously loads the closing comic
 * after chapter 4 or the dialogues scene after any other chapter. The loop only yields once per
 * frame until loading is done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadingEndings : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(LoadLevelSceneCoroutine());
    }
    private IEnumerator LoadLevelSceneCoroutine()
    {
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(LoadLevelAsyncCoroutine());
    }

    private IEnumerator LoadLevelAsyncCoroutine()
    {
        string sceneToLoad = string.Empty;
        if (PlayerStatsManager.Instance.CurrentChapter == 4) sceneToLoad = "ComicTheEnd";
        else sceneToLoad = "Dialogues";
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
