using UnityEngine;

public class PauseManager : MonoBehaviour
{
    private AudioSource poeAudioSource;

    /// <summary>
    /// Holds the time scale from before the pause, so resume restores 1.3 or whatever was in use.
    /// </summary>
    private float defaultTimeScale = 1.3f;

    void Start()
    {
        if (FindObjectOfType<PoeController>() != null)
        {
            poeAudioSource = FindObjectOfType<PoeController>().GetComponent<AudioSource>();
        }
        else
        {
            // With no PoeController present the component is turned off, and PauseGame has no
            // player sound to stop.
            this.enabled = false;
        }
    }

    public void PauseGame()
    {
        if (poeAudioSource != null)
            poeAudioSource.Stop();
        SoundManager.Instance.PauseGameplaySound();
        // The scale is saved before being zeroed; pausing twice would save 0 and resume would stay
        // frozen.
        defaultTimeScale = Time.timeScale;
        Time.timeScale = 0f;
    }

    public void ResumeGame()
    {

        SoundManager.Instance.ResumeGameplaySound();
        Time.timeScale = defaultTimeScale;
    }
}
