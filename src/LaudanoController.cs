/*
 * Runs a timed effect that tints green every letter on stage the word manager accepts, then clears
 * the shared flag and turns all letters white.
 */
using UnityEngine;
using System.Collections;

public class LaudanoController : MonoBehaviour {
    private GameObject[] currentLetters;        // Letras en el stage actual.
    public void ActivateLaudano()
    {
        // Calls while the effect is already active are ignored instead of extending it; each
        // activation lasts 11 seconds.
        if (!GameManager.Instance.IsLaudanoActive)
            StartCoroutine(ActivateLaudanoCoroutine(11.0f));
    }

    private IEnumerator ActivateLaudanoCoroutine(float durationTime)
    {
        Debug.Log("Activo Laudano");
        GameManager.Instance.IsLaudanoActive = true;
        currentLetters = GameObject.FindGameObjectsWithTag("Letter");
        for (int i = 0; i < currentLetters.Length; i++) {
            if (WordManager.Instance.CheckLetter(currentLetters[i].GetComponentInChildren<TextMesh>().text)) {
                currentLetters[i].GetComponentInChildren<TextMesh>().color = Color.green;
            }
        }
        yield return new WaitForSeconds(durationTime);
        Debug.Log("Desactivo Laudano");
        GameManager.Instance.IsLaudanoActive = false;
        // Searched again because FindGameObjectsWithTag finds only active objects, and the active
        // letters may have changed during the wait.
        currentLetters = GameObject.FindGameObjectsWithTag("Letter");
        for (int i = 0; i < currentLetters.Length; i++) {
            currentLetters[i].GetComponentInChildren<TextMesh>().color = Color.white;
        }
    }
}
