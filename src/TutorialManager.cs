using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Tutorial screen whose only action starts the level for the current chapter.
/// </summary>
public class TutorialManager : MonoBehaviour {
    public Sound buttonSound;

 
    /// <summary>
    /// Puts a button reference to PlayChapter scene for current chapter
    /// </summary>
    public void LoadLevelForCurrentChapter() {
        GameSceneManager.Instance.LoadLevelSceneAsync(buttonSound);
    }
}
