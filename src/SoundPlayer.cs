using UnityEngine;

/// <summary>
/// Plays its sound through SoundManager each time it is enabled; whoever disables it stops the
/// sound.
/// </summary>
public class SoundPlayer : MonoBehaviour
{
    public Sound sound;

    private void OnEnable()
    {
        SoundManager.Instance.PlayFxSound(sound);
    }
}
