/*
 * Waits timeToLoadScene seconds after Start and then loads sceneToLoad by name. The WaitForSeconds
 * is built in Start, so it uses the value set in the Inspector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoLoadScene : MonoBehaviour {

    public float timeToLoadScene = 3f;
    public string sceneToLoad = "";

    private WaitForSeconds timeToLoad;

    // Use this for initialization
    void Start () {
        timeToLoad = new WaitForSeconds(timeToLoadScene);
        StartCoroutine(LoadSceneCoroutine());
    }
	
    private IEnumerator LoadSceneCoroutine()
    {
        yield return timeToLoad;
        SceneManager.LoadScene(sceneToLoad);
    }
}
