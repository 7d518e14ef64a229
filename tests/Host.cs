/*
 * Test base that resets the engine, gives each test its own temporary save folder and English as
 * the language, and captures console output into log until Dispose restores it all. Helpers build
 * components inactive so that setup runs before activation, make sounds and the sound and menu
 * music managers, and read saved JSON back as a type.
 */
using System;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What a test needs to play the host's part: a clean engine and save folder, objects built as the
/// editor would (inactive, fields set, then active), and the log.
/// </summary>
public abstract class Host : IDisposable
{
    protected readonly string folder;
    /// <summary>
    /// Captured before the constructor redirects output, so Dispose can put the real console back.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected Host()
    {
        Engine.Reset();
        // The N format gives 32 hex digits without hyphens, so every test gets a fresh folder
        // name.
        folder = Path.Combine(Path.GetTempPath(), "raven-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // Points saving at the per-test folder, so no test sees another's files.
        Application.persistentDataPath = folder;
        LocalizationManager.CurrentLanguage = "English";
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        // Recursive, so every save file the test wrote goes with the folder.
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Makes the save files as the first start does, and the managers that earlier scenes leave.
    /// </summary>
    protected void FirstStart()
    {
        Make<DefaultDataGenerator>("DefaultDataGenerator");
        Engine.Step();
    }

    protected static T Make<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // Inactive until setup has run, so the component's start-up code sees the fields the test
        // set.
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent, false);
        T component = go.AddComponent<T>();
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    protected static GameObject[] Objects(string name, int count, Transform parent = null)
    {
        return Enumerable.Range(0, count).Select(i =>
        {
            var go = new GameObject(name + i);
            go.transform.SetParent(parent, false);
            return go;
        }).ToArray();
    }

    protected static Sound Sound(string name, float seconds = 1f)
    {
        // Mono at 44100 samples per second: one second is 44100 samples, half a second 22050, and
        // the cast drops any fraction.
        return new Sound { clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false) };
    }

    protected static SoundManager MakeSoundManager()
    {
        var mixer = new UnityEngine.Audio.AudioMixer();
        return Make<SoundManager>("SoundManager", s =>
        {
            s.mainAudioMixer = mixer;
            // Both snapshots share the one mixer, whose current snapshot the death test checks.
            s.normalVolumeSnapshot = new UnityEngine.Audio.AudioMixerSnapshot { audioMixer = mixer };
            s.mutedVolumeSnapshot = new UnityEngine.Audio.AudioMixerSnapshot { audioMixer = mixer };
        });
    }

    protected static MenusMusicManager MenuMusic()
    {
        return Make<MenusMusicManager>("MenusMusicManager", m =>
        {
            m.menusMusicAudioSource = m.gameObject.AddComponent<AudioSource>();
            m.menusMusicAudioSource.clip = AudioClip.Create("Menu", 44100 * 60, 1, 44100, false);
            m.menusButtonsAudioSource = m.gameObject.AddComponent<AudioSource>();
        });
    }

    protected static T Load<T>(string file)
    {
        return (T)StringSerializationAPI.Deserialize(typeof(T), DataManager.Instance.LoadJSON(file));
    }
}
