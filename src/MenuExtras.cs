/*
 * Loads a named scene with this component's button sound through GameSceneManager.
 */
using UnityEngine;

public class MenuExtras : MonoBehaviour
{
    public Sound buttonSound;

    public void LoadExtraScene(string sceneName)
    {
        GameSceneManager.Instance.LoadSceneWithSound(sceneName, buttonSound);
    }

}
