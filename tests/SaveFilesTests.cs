/*
 * Covers the save files and the option and language screens. DataManager writes each file as a
 * string of digits. LoadJSON gives an empty string for a missing or unreadable file, and the
 * DefaultDataGenerator path run by FirstStart creates any file that is missing. The settings tests
 * then check that language and sound choices are shown with the selected colour. They also check
 * that these choices are saved and applied to LocalizationManager and SoundManager. Deleting all
 * data restores defaults and returns to the main menu.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SaveFilesTests : Host
{
    /// <summary>
    /// The five files FirstStart must create; the first-start test reads each of them back.
    /// </summary>
    private static readonly string[] files = { "PlayerSettings.json", "PlayerStats.json", "PhrasesByChapters.json", "FishesInLevels.json", "Comics.json" };

    [Fact]
    public void SavedStatsAreAesDigitsAndLoadBack()
    {
        var stats = new _PlayerStats { laudanoCounter = 7, achievemenents = new bool[10], dupinReports = new bool[9] };
        stats.dupinReports[3] = true;
        DataManager.Instance.SaveJSON("/PlayerStats.json", StringSerializationAPI.Serialize(typeof(_PlayerStats), stats));

        string raw = File.ReadAllText(Path.Combine(folder, "PlayerStats.json"));
        // The saved text must contain only digits and must not be empty, so the plain JSON text
        // does not appear in the file.
        Assert.True(raw.Length > 0 && raw.All(char.IsDigit));
        var loaded = Load<_PlayerStats>("/PlayerStats.json");
        Assert.Equal(7, loaded.laudanoCounter);
        Assert.True(loaded.dupinReports[3]);
    }

    [Fact]
    public void UnreadableFilesLoadAsEmptyAndDoNotDeserialize()
    {
        Assert.Equal("", DataManager.Instance.LoadJSON("/Missing.json"));
        File.WriteAllText(Path.Combine(folder, "Broken.json"), "12x");
        // A file with a non-digit character loads as an empty string, the same as a missing file.
        Assert.Equal("", DataManager.Instance.LoadJSON("/Broken.json"));
        // Deserializing the empty string throws, so callers have to check LoadJSON's result before
        // deserializing it.
        Assert.ThrowsAny<System.Exception>(() => StringSerializationAPI.Deserialize(typeof(_PlayerStats), ""));
    }

    [Fact]
    public void FirstStartWritesEveryFileInTheSystemLanguage()
    {
        // A Spanish system culture makes the first start pick Spanish; the French test below shows
        // that a language without a translation falls back to English.
        FirstStartIn("es-ES");

        foreach (string file in files)
            Assert.True(File.ReadAllText(Path.Combine(folder, file)).All(char.IsDigit), file);
        Assert.Equal("Spanish", Load<_PlayerSettings>("/PlayerSettings.json").systemLanguage);
        Assert.True(Load<_PlayerSettings>("/PlayerSettings.json").systemSound);
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        _PlayerStats stats = Load<_PlayerStats>("/PlayerStats.json");
        // By default only the first Dupin report is unlocked, ten achievements exist, and there
        // are five entries for phrases and for fish, one for each chapter.
        Assert.Equal(new[] { true, false, false, false, false, false, false, false, false }, stats.dupinReports);
        Assert.Equal(10, stats.achievemenents.Length);
        Assert.Equal(5, Load<_PhrasesByChapters[]>("/PhrasesByChapters.json").Length);
        Assert.Equal(5, Load<_FishesInLevel[]>("/FishesInLevels.json").Length);
    }

    [Fact]
    public void LaterStartAppliesSavedLanguageAndRemakesOnlyMissingFiles()
    {
        FirstStartIn("fr-FR");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        DataManager.Instance.SaveJSON("/PlayerSettings.json", StringSerializationAPI.Serialize(typeof(_PlayerSettings), new _PlayerSettings { systemLanguage = "Spanish", systemSound = false }));
        var stats = Load<_PlayerStats>("/PlayerStats.json");
        stats.inkCounter = 4;
        DataManager.Instance.SaveJSON("/PlayerStats.json", StringSerializationAPI.Serialize(typeof(_PlayerStats), stats));
        // Only Comics.json is deleted, so the restart below must rebuild that file and keep the
        // edited settings and stats.
        File.Delete(Path.Combine(folder, "Comics.json"));

        Engine.Reset();
        FirstStart();

        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        Assert.False(Load<_PlayerSettings>("/PlayerSettings.json").systemSound);
        Assert.Equal(4, Load<_PlayerStats>("/PlayerStats.json").inkCounter);
        // The rebuilt comics file has six entries.
        Assert.Equal(6, Load<_Comics>("/Comics.json").lockedComics.Length);
    }

    [Fact]
    public void DeleteAllDataRestoresDefaultsAndGoesToMainMenu()
    {
        FirstStart();
        PlayerStatsManager.Instance.playerStats.fishesCounter = 9;
        PlayerStatsManager.Instance.SavePlayerData();
        PlayerPrefs.SetFloat("MusicTime", 3f);
        Make<GameSceneManager>("GameSceneManager");
        PlayerSettingsManager options = Options();
        options.ChangeLanguage("Spanish");

        options.DeleteAllPlayerData();
        // Deleting resets the language at once, so English is shown as selected before the next
        // step.
        Assert.Equal(Color.green, options.textEnglish.color);
        Engine.Step();

        Assert.Equal(0f, PlayerPrefs.GetFloat("MusicTime"));
        Assert.Equal(0, Load<_PlayerStats>("/PlayerStats.json").fishesCounter);
        Assert.Equal(0, PlayerStatsManager.Instance.playerStats.fishesCounter);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OptionsShowAndSaveLanguageAndSound()
    {
        FirstStart();
        SoundManager sound = MakeSoundManager();
        MenusMusicManager music = MenuMusic();
        Engine.Step();
        // A five-second fx sound is still playing when the sound is turned off, so muting is shown
        // to stop it.
        sound.PlayFxSound(Sound("Fx", 5f));
        PlayerSettingsManager options = Options();
        Assert.Equal(Color.green, options.textEnglish.color);
        Assert.Equal(Color.green, options.textSoundOn.color);

        options.ChangeLanguage("Spanish");
        options.ChangeSound(false);

        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        Assert.Equal(Color.green, options.textSpanish.color);
        Assert.Equal(Color.white, options.textEnglish.color);
        Assert.Equal(Color.green, options.textSoundOff.color);
        Assert.False(music.menusMusicAudioSource.isPlaying);
        Assert.False(sound.fxAudioSources[0].isPlaying);
        // Muting also switches the main mixer to the muted snapshot, and turning sound on switches
        // it back to the normal one.
        Assert.Same(sound.mutedVolumeSnapshot, sound.mainAudioMixer.currentSnapshot);
        _PlayerSettings saved = Load<_PlayerSettings>("/PlayerSettings.json");
        Assert.Equal("Spanish", saved.systemLanguage);
        Assert.False(saved.systemSound);

        options.gameObject.SetActive(false);
        // Re-enabling the options object repaints the highlights from the saved settings, so
        // Spanish and sound off stay selected.
        options.gameObject.SetActive(true);
        Assert.Equal(Color.green, options.textSoundOff.color);
        Assert.Equal(Color.green, options.textSpanish.color);

        options.ChangeSound(true);
        Assert.True(music.menusMusicAudioSource.isPlaying);
        Assert.True(sound.fxAudioSources[0].isPlaying);
        Assert.Same(sound.normalVolumeSnapshot, sound.mainAudioMixer.currentSnapshot);
        Assert.True(Load<_PlayerSettings>("/PlayerSettings.json").systemSound);
    }

    [Fact]
    public void LanguageButtonAndDropdownSwitchOnlyToKnownLanguages()
    {
        SetLanguage button = Make<SetLanguage>("Button", b => b._Language = "Spanish");
        button.ApplyLanguage();
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        button._Language = "Latin";
        // A language that is not known leaves the current language unchanged.
        button.ApplyLanguage();
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);

        LocalizationManager.CurrentLanguage = "English";
        var go = new GameObject("Dropdown");
        // The object is inactive while the Dropdown is added, so SetLanguageDropdown finds the
        // dropdown when it is enabled and fills in the language list.
        go.SetActive(false);
        Dropdown dropdown = go.AddComponent<Dropdown>();
        go.AddComponent<SetLanguageDropdown>();
        go.SetActive(true);
        Assert.Equal(new[] { "English", "Spanish" }, dropdown.options.Select(o => o.text));
        Assert.Equal(0, dropdown.value);

        dropdown.value = 1;
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        // An index outside the list selects English and moves the dropdown back to index 0.
        dropdown.onValueChanged.Invoke(-1);
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.Equal(0, dropdown.value);
    }

    /// <summary>
    /// Runs FirstStart under a given UI culture and always puts the previous culture back, even if
    /// the start throws, so later tests see the usual culture.
    /// </summary>
    private void FirstStartIn(string cultureName)
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(cultureName);
        try
        {
            FirstStart();
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    /// <summary>
    /// textEnglish is placed on the options object itself, while the other three labels get their
    /// own objects. Green marks the selected choice and white the others.
    /// </summary>
    private PlayerSettingsManager Options()
    {
        return Make<PlayerSettingsManager>("Options", o =>
        {
            o.textEnglish = o.gameObject.AddComponent<Text>();
            o.textSpanish = new GameObject("Spanish").AddComponent<Text>();
            o.textSoundOn = new GameObject("On").AddComponent<Text>();
            o.textSoundOff = new GameObject("Off").AddComponent<Text>();
            o.selectedColor = Color.green;
            o.unselectedColor = Color.white;
        });
    }
}
