/*
 * Plays music and sound effects through pools of AudioSource components added to this GameObject.
 * It reuses the first pooled source that is not playing and creates a new one when none is free.
 * Awake publishes the instance through a static field, and Start reads saved player settings to
 * decide whether global sound starts enabled or muted. Global muting switches mixer snapshots at
 * once and pauses every source, while the gameplay calls cross-fade snapshots over half a second.
 * Fade coroutines share the isFadingIn flag on the Sound object, so a fade-out cancels a running
 * fade-in of the same Sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several managers exist, the last one to wake wins.
    /// </summary>
    public static SoundManager Instance;

    public AudioMixer mainAudioMixer;
    public AudioMixerSnapshot normalVolumeSnapshot;
    public AudioMixerSnapshot mutedVolumeSnapshot;

    /// <summary>
    /// Read by Start and PlayFxAudioSource; CheckGlobalSound can force it true from saved settings
    /// before Start applies it.
    /// </summary>
    public bool isGlobalSoundDisabled;

    /// <summary>
    /// Both pools only grow: sources are appended on demand and nothing here removes them.
    /// </summary>
    public List<AudioSource> musicAudioSources = new List<AudioSource>();
    public List<AudioSource> fxAudioSources = new List<AudioSource>();

    private const float gameplaySoundOnOffTransitionTime = 0.5f;

    private void Awake()
    {
        Instance = this;
    }
   
    private void Start()
    {
        // Must run before the branch below so a saved setting that turns system sound off takes
        // effect at launch.
        CheckGlobalSound();

        if (!isGlobalSoundDisabled)
            EnableGlobalSound();
        else
            DisableGlobalSound();
    }

    public void PlayMusic(Sound sound, float timeToStarPlaying = 0f)
    {
        if (musicAudioSources.Count > 0)
        {
            AudioSource freeMusicAudioSource = GetFreeMusicAudioSource();

            if (!freeMusicAudioSource)
                CreateAndPlayMusicAudioSource(sound, timeToStarPlaying);
            else
                PlayMusicAudioSource(freeMusicAudioSource, sound, timeToStarPlaying);
        }
        else
        {
            CreateAndPlayMusicAudioSource(sound, timeToStarPlaying);
        }
    }

    public void PlayFxSound(Sound sound)
    {
        if (fxAudioSources.Count > 0)
        {
            AudioSource freeFxAudioSource = GetFreeFxAudioSource();

            if (freeFxAudioSource != null)
                PlayFxAudioSource(freeFxAudioSource, sound);
            else
                CreateAndPlayFxAudioSource(sound);
        }
        else
        {
            CreateAndPlayFxAudioSource(sound);
        }
    }

    public void PlayRandomFxSound(params Sound[] sounds)
    {
        // Random.Range with ints excludes the upper bound, so every sound is equally likely; an
        // empty array yields index 0 and the lookup throws.
        int index = Random.Range(0, sounds.Length);
        PlayFxSound(sounds[index]);
    }

    public void StopFxSound(Sound sound)
    {
        for (int i = 0; i < fxAudioSources.Count; i++)
        {
            // Matches by clip, so every effect source holding that clip is stopped, not just one;
            // the clip is then cleared to mark the source empty.
            if (fxAudioSources[i].clip != null && fxAudioSources[i].clip == sound.clip)
            {
                if (sound.fadeOut > 0)
                {
                    StartCoroutine(FadeOutCoroutine(fxAudioSources[i], sound));
                }
                else
                {
                    fxAudioSources[i].volume = 0;
                    fxAudioSources[i].Stop();
                    fxAudioSources[i].clip = null;
                }                
            }
        }
    }

    public void DisableGlobalSound()
    {
        isGlobalSoundDisabled = true;

        // A zero transition time switches the mixer at once, unlike the half-second fades used by
        // the gameplay calls.
        mutedVolumeSnapshot.TransitionTo(0f);

        PauseAudioSources();
    }

    public void EnableGlobalSound()
    {
        isGlobalSoundDisabled = false;

        normalVolumeSnapshot.TransitionTo(0f);

        ResumeAudioSources();
    }

    public void StopGameplaySound()
    {
        // Only the mixer fades; sources keep playing underneath, so PlayGameplaySound can bring
        // them back without restarting them.
        mutedVolumeSnapshot.TransitionTo(gameplaySoundOnOffTransitionTime);
    }

    public void PlayGameplaySound()
    {
        normalVolumeSnapshot.TransitionTo(gameplaySoundOnOffTransitionTime);

        // Resumes paused sources; finished ones stay stopped.
        ResumeAudioSources();
    }

    public void PauseGameplaySound()
    {
        PauseAudioSources();
    }

    public void ResumeGameplaySound()
    {
        ResumeAudioSources();
    }

    public AudioSource GetMusicAudioSource()
    {
        // Returns the first pooled music source, which need not be the one currently playing; null
        // when none exist yet.
        if (musicAudioSources.Count > 0)
            return musicAudioSources[0];

        return null;
    }

    private void PauseAudioSources()
    {
        for (int i = 0; i < musicAudioSources.Count; i++)
            musicAudioSources[i].Pause();

        for (int i = 0; i < fxAudioSources.Count; i++)
            fxAudioSources[i].Pause();
    }

    private void ResumeAudioSources()
    {
        for (int i = 0; i < musicAudioSources.Count; i++)
            musicAudioSources[i].UnPause();
        
        // A looping effect assigned while muted starts; a finished effect is not played again.
        for (int i = 0; i < fxAudioSources.Count; i++)
        {
            if (fxAudioSources[i].loop && fxAudioSources[i].clip != null && !fxAudioSources[i].isPlaying)
                fxAudioSources[i].Play();
            else
                fxAudioSources[i].UnPause();
        }
    }

    private void CheckGlobalSound()
    {
        // if exist load player settings - check global settings
        if (DataManager.Instance.LoadJSON("/PlayerSettings.json") != string.Empty)
        {
            _PlayerSettings playerPreferences = new _PlayerSettings();
            playerPreferences = (_PlayerSettings)StringSerializationAPI.Deserialize(
                playerPreferences.GetType(), DataManager.Instance.LoadJSON("/PlayerSettings.json"));

            if (!playerPreferences.systemSound)
                isGlobalSoundDisabled = true;
        }
    }

    private void CreateAndPlayMusicAudioSource(Sound sound, float timeToStarPlaying = 0f)
    {
        AudioSource newAudioSource = gameObject.AddComponent<AudioSource>();
        newAudioSource.playOnAwake = false;
        newAudioSource.loop = true;

        musicAudioSources.Add(newAudioSource);

        PlayMusicAudioSource(newAudioSource, sound, timeToStarPlaying);
    }

    private void PlayMusicAudioSource(AudioSource source, Sound sound, float timeToStarPlaying)
    {
        source.loop = sound.loop;
        source.clip = sound.clip;

        // Example: a 30-second clip asked to start at 45 seconds starts from 0 instead.
        if (timeToStarPlaying < source.clip.length)
            source.time = timeToStarPlaying;
        else
            source.time = 0;

        // Unlike effects, music starts here even when isGlobalSoundDisabled is set.
        if (sound.fadeIn > 0)
        {
            StartCoroutine(FadeInCoroutine(source, sound));
        }
        else
        {
            source.volume = sound.volume;
            source.Play();
        }
    }

    private void CreateAndPlayFxAudioSource(Sound sound)
    {
        AudioSource newAudioSource = gameObject.AddComponent<AudioSource>();
        newAudioSource.playOnAwake = false;
        newAudioSource.loop = sound.loop;

        fxAudioSources.Add(newAudioSource);

        PlayFxAudioSource(newAudioSource, sound);
    }

    private void PlayFxAudioSource(AudioSource source, Sound sound)
    {
        source.loop = sound.loop;
        source.clip = sound.clip;

        // While muted, the clip is assigned but not played; ResumeAudioSources plays it later if it
        // loops.
        if (!isGlobalSoundDisabled)
        {
            if (sound.fadeIn > 0)
            {
                StartCoroutine(FadeInCoroutine(source, sound));
            }
            else
            {
                source.volume = sound.volume;
                source.Play();
            }
        }
        else
        {
            source.volume = sound.volume;
        }
    }

    private AudioSource GetFreeFxAudioSource()
    {
        for (int i = 0; i < fxAudioSources.Count; i++)
        {
            // isPlaying is false for both stopped and paused sources, so either kind is handed
            // back for reuse.
            if (!fxAudioSources[i].isPlaying)
                return fxAudioSources[i];
        }

        return null;
    }

    private AudioSource GetFreeMusicAudioSource()
    {
        for (int i = 0; i < musicAudioSources.Count; i++)
        {
            if (!musicAudioSources[i].isPlaying)
                return musicAudioSources[i];
        }

        return null;
    }

    private IEnumerator FadeInCoroutine(AudioSource sourceToFadeIn, Sound sound)
    {
        // Volume rises by 0.5 per fadeIn seconds whatever the target: with fadeIn 2 it climbs 0.25
        // per second, so reaching volume 1 takes about 4 seconds.
        float refVolume = 0.5f;
        sourceToFadeIn.volume = 0;
        sourceToFadeIn.Play();

        sound.isFadingIn = true;

        // Stops when the target is reached, the clip is cleared by a stop, or a fade-out resets
        // isFadingIn; the last step can overshoot the target slightly.
        while (sourceToFadeIn.volume < sound.volume && sourceToFadeIn.clip != null && sound.isFadingIn)
        {
            sourceToFadeIn.volume += refVolume * Time.deltaTime / sound.fadeIn;
            yield return null;
        }
    }

    private IEnumerator FadeOutCoroutine(AudioSource sourceToFadeOut, Sound sound)
    {
        // Resetting the shared flag ends any fade-in still running for this Sound, so the two
        // coroutines do not fight over volume.
        sound.isFadingIn = false;
        float startVolume = sound.volume;

        // Volume drops by startVolume per fadeOut seconds: from 1 with fadeOut 2 it falls 0.5 per
        // second and crosses 0.1 after about 1.8 seconds.
        while (sourceToFadeOut.volume > 0.1f)
        {
            sourceToFadeOut.volume -= startVolume * Time.deltaTime / sound.fadeOut;
            yield return null;
        }

        // The last 0.1 is cut rather than faded; clearing the clip lets StopFxSound and the
        // fade-in loop treat the source as empty.
        sourceToFadeOut.volume = 0;
        sourceToFadeOut.Stop();
        sourceToFadeOut.clip = null;
    }
}
