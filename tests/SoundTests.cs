/*
 * Drives the sound manager and the menu music manager through simulated play: each test calls
 * FirstStart, builds the managers, steps the engine once before any call, then advances time with
 * Engine.Run to check fades, pauses and stops. Player settings are saved as JSON through
 * DataManager, so the tests can check that the managers follow the systemSound flag.
 */
using UnityEngine;
using Xunit;

public class SoundTests : Host
{
    [Fact]
    public void StartFollowsTheSavedSoundSetting()
    {
        FirstStart();
        // Saving systemSound false before the manager exists makes its first step start muted, on
        // the muted snapshot.
        DataManager.Instance.SaveJSON("/PlayerSettings.json", StringSerializationAPI.Serialize(typeof(_PlayerSettings), new _PlayerSettings { systemLanguage = "English", systemSound = false }));
        SoundManager sound = MakeSoundManager();
        Engine.Step();
        Assert.True(sound.isGlobalSoundDisabled);
        Assert.Same(sound.mutedVolumeSnapshot, sound.mainAudioMixer.currentSnapshot);

        // While muted a looping effect takes its clip but stays silent until sound comes back,
        // then plays at its own volume.
        Sound fx = Sound("Fx", 5f);
        fx.loop = true;
        fx.volume = 0.7f;
        // The source keeps the clip while muted, so enabling global sound starts it without a
        // second call, at the Sound's own 0.7 volume.
        sound.PlayFxSound(fx);
        Assert.Same(fx.clip, sound.fxAudioSources[0].clip);
        Assert.False(sound.fxAudioSources[0].isPlaying);
        sound.EnableGlobalSound();
        Assert.True(sound.fxAudioSources[0].isPlaying);
        Assert.Equal(0.7f, sound.fxAudioSources[0].volume);
    }

    [Fact]
    public void MusicReusesAFreeSourceStartsAtTheTimeAndFadesIn()
    {
        FirstStart();
        SoundManager sound = MakeSoundManager();
        Engine.Step();
        Sound first = Sound("First", 10f);
        sound.PlayMusic(first, 4f);
        Assert.Equal(4f, sound.GetMusicAudioSource().time);
        Assert.True(sound.GetMusicAudioSource().isPlaying);

        // A busy source is left alone; a time past the clip's end starts from the beginning.
        Sound second = Sound("Second", 3f);
        second.fadeIn = 1f;
        // Source 0 is still playing First, so a second source is added, and 5 is past the 3-second
        // clip, so it starts at 0.
        sound.PlayMusic(second, 5f);
        Assert.Equal(2, sound.musicAudioSources.Count);
        AudioSource fading = sound.musicAudioSources[1];
        Assert.Equal(0f, fading.time);
        Assert.True(fading.volume < 0.05f);
        // With a one-second fade-in, volume rises from near 0 to about half at 1 second and
        // reaches full by 2.2 seconds.
        Engine.Run(1f);
        Assert.InRange(fading.volume, 0.4f, 0.6f);
        Engine.Run(1.2f);
        Assert.True(fading.volume >= 1f);

        sound.musicAudioSources[0].Stop();
        // Once source 0 is stopped it counts as free and is reused, so the list stays at two.
        sound.PlayMusic(second, 0f);
        Assert.Equal(2, sound.musicAudioSources.Count);
        Assert.Same(second.clip, sound.musicAudioSources[0].clip);
    }

    [Fact]
    public void StopFxSoundStopsEverySourceOfThatClipWithItsFade()
    {
        FirstStart();
        SoundManager sound = MakeSoundManager();
        Engine.Step();
        Sound shared = Sound("Shared", 10f);
        Sound other = Sound("Other", 10f);
        sound.PlayFxSound(shared);
        sound.PlayFxSound(shared);
        sound.PlayFxSound(other);

        // With no fade-out, every source holding the shared clip stops and is cleared at once,
        // while the other clip keeps playing.
        sound.StopFxSound(shared);
        Assert.False(sound.fxAudioSources[0].isPlaying);
        Assert.False(sound.fxAudioSources[1].isPlaying);
        Assert.Null(sound.fxAudioSources[0].clip);
        Assert.True(sound.fxAudioSources[2].isPlaying);

        other.fadeOut = 1f;
        sound.StopFxSound(other);
        // With fadeOut 1, the source still plays at half a second and stops only after the full
        // second.
        Engine.Run(0.5f);
        Assert.True(sound.fxAudioSources[2].isPlaying);
        Engine.Run(0.5f);
        Assert.False(sound.fxAudioSources[2].isPlaying);
    }

    [Fact]
    public void GameplaySoundPausesResumesAndFades()
    {
        FirstStart();
        SoundManager sound = MakeSoundManager();
        Engine.Step();
        sound.PlayMusic(Sound("Music", 30f));
        // The half-second effect ends during the one-second run, so resuming does not restart it.
        sound.PlayFxSound(Sound("Finished", 0.5f));
        Engine.Run(1f);
        sound.PauseGameplaySound();
        float time = sound.GetMusicAudioSource().time;
        Engine.Run(1f);
        Assert.False(sound.GetMusicAudioSource().isPlaying);
        sound.ResumeGameplaySound();
        Assert.True(sound.GetMusicAudioSource().isPlaying);
        Assert.Equal(time, sound.GetMusicAudioSource().time);
        Assert.False(sound.fxAudioSources[0].isPlaying);

        // Stopping gameplay sound switches the mixer to the muted snapshot but leaves the music
        // source playing.
        sound.StopGameplaySound();
        Assert.Same(sound.mutedVolumeSnapshot, sound.mainAudioMixer.currentSnapshot);
        Assert.True(sound.GetMusicAudioSource().isPlaying);
        sound.PlayGameplaySound();
        Assert.Same(sound.normalVolumeSnapshot, sound.mainAudioMixer.currentSnapshot);
    }

    [Fact]
    public void MenuMusicSurvivesScenesOnceAndFollowsTheSetting()
    {
        FirstStart();
        MakeSoundManager();
        MenusMusicManager music = MenuMusic();
        Engine.Step();
        Assert.True(music.menusMusicAudioSource.isPlaying);
        music.PlayButtonSound(Sound("Button"));
        Assert.True(music.menusButtonsAudioSource.isPlaying);

        // The reload creates a second menu manager, and Unity's null check shows it destroyed
        // while the first survives as Instance.
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Engine.Step();
        MenusMusicManager second = MenuMusic();
        Assert.False(second);
        Assert.True(music);
        Assert.Same(music, MenusMusicManager.Instance);

        music.StopMusic();
        music.menusButtonsAudioSource.Stop();
        // The setting is saved after start-up and the button still stays silent, so it is read
        // when the sound is asked to play.
        DataManager.Instance.SaveJSON("/PlayerSettings.json", StringSerializationAPI.Serialize(typeof(_PlayerSettings), new _PlayerSettings { systemLanguage = "English", systemSound = false }));
        music.PlayButtonSound(Sound("Button"));
        Assert.False(music.menusButtonsAudioSource.isPlaying);
    }
}
