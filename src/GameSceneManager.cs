using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Scene-loading helper reached through a static Instance that each Awake overwrites, so the most
/// recently awakened copy wins.
/// </summary>
public class GameSceneManager : MonoBehaviour
{
    public static GameSceneManager Instance; 

    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Load scene by scene name
    /// </summary>
    /// <param name="sceneToLoad">Scene to load string name</param>
    public void LoadScene(string sceneToLoad)
    {
        // Every direct load resets the time scale to 1.3, which also undoes a pause that had set
        // it to zero.
        Time.timeScale = 1.3f;
        SceneManager.LoadScene(sceneToLoad);
    }
    public void LoadLevelSceneAsync(Sound sound)
    {
        // Goes through the "Loading" scene, which then picks the real level from the current
        // chapter and level.
        LoadSceneWithSound("Loading", sound);
    }
    public void LoadSceneWithSound(string sceneToLoad, Sound sound)
    {
        if(MenusMusicManager.Instance != null)
            MenusMusicManager.Instance.PlayButtonSound(sound);

        Time.timeScale = 1.3f;
        SceneManager.LoadScene(sceneToLoad);
    }
    public void LoadSceneAfterTime(string sceneToLoad, float timeToWait)
    {
        StartCoroutine(LoadSceneCoroutine(sceneToLoad, timeToWait));
    }

    /// <summary>
    /// Unlike LoadScene, this path leaves Time.timeScale untouched, and WaitForSeconds uses scaled
    /// time, so the wait runs longer or shorter with the scale.
    /// </summary>
    IEnumerator LoadSceneCoroutine(string sceneToLoad, float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);
        SceneManager.LoadScene(sceneToLoad);
    }

    /// <summary>
    /// Open web page to URL it is received by parameter
    /// </summary>
    /// <param name="url"></param>
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// Open the web page depending of the current language where the help is required
    /// </summary>
    public void OpenLearningURL()
    {
        // Compares against the exact language name "Spanish"; any other language, including
        // Spanish variants, opens the default page.
        if (I2.Loc.LocalizationManager.CurrentLanguage == "Spanish") Application.OpenURL("https://www.learning-es.example/");
        else Application.OpenURL("http://www.learning.example");
    }
}
