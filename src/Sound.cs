using UnityEngine;

/// <summary>
/// Class to represent sounds configuration.
/// </summary>
[System.Serializable]
public class Sound {

    public AudioClip clip;
    [Range(0f, 1f)]
    public float volume = 1;
    /// <summary>
    /// Fade times are in seconds and limited to 0 to 3 in the inspector.
    /// </summary>
    [Range(0f, 3f)]
    public float fadeIn;
    [Range(0f, 3f)]
    public float fadeOut;
    public bool loop;

    [HideInInspector]
    public bool isFadingIn;
}
