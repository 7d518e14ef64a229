/*
 * Makes sure the five save files exist. Start applies the saved language when PlayerSettings.json
 * exists, or writes default settings, and writes default stats, phrases, fishes and comics files
 * only where a file is missing. DeleteAllDataAndCreateDefault clears PlayerPrefs, rewrites all
 * five files with defaults, reinitializes PlayerStatsManager and returns to MainMenu. Every file
 * is serialized with StringSerializationAPI and stored through DataManager, and per-chapter data
 * is kept as five-entry arrays.
 */
using UnityEngine;

public class DefaultDataGenerator : MonoBehaviour {

    // Use this for initialization
    void Start () {
        if (DataManager.Instance.CheckIfJsonExists("/PlayerSettings.json"))
        {
            _PlayerSettings playerSettings = new _PlayerSettings();
            // The new instance only supplies the type for Deserialize, and the result replaces it.
            playerSettings = (_PlayerSettings)StringSerializationAPI.Deserialize(playerSettings.GetType(), DataManager.Instance.LoadJSON("/PlayerSettings.json"));
            I2.Loc.LocalizationManager.CurrentLanguage = playerSettings.systemLanguage;
        }
        else
        {
            CreateDefaultDataForPlayerSettings();
        }

        // Existing files are used as they are, and their contents are not checked.
        if (!DataManager.Instance.CheckIfJsonExists("/PlayerStats.json"))
        {
            CreateDefaultDataForPlayerStats();
        }

        if(!DataManager.Instance.CheckIfJsonExists("/PhrasesByChapters.json"))
        {
            CreateDefaultDataForPhrasesByChapters();
        }

        if (!DataManager.Instance.CheckIfJsonExists("/FishesInLevels.json"))
        {
            CreateDefaultDataForFishesInLevels();
        }

        if (!DataManager.Instance.CheckIfJsonExists("/Comics.json"))
        {
            CreateDefaultDataForComics();
        }
    }

    public void DeleteAllDataAndCreateDefault()
    {
        PlayerPrefs.DeleteAll();
        CreateDefaultDataForPlayerSettings();
        CreateDefaultDataForPlayerStats();
        CreateDefaultDataForPhrasesByChapters();
        CreateDefaultDataForFishesInLevels();
        CreateDefaultDataForComics();
        // Runs only after all five files have been rewritten.
        FindObjectOfType<PlayerStatsManager>().InitializeData();
        GameSceneManager.Instance.LoadScene("MainMenu");
    }

    void CreateDefaultDataForPlayerSettings()
    {
        _PlayerSettings playerSettings = new _PlayerSettings();
        playerSettings.systemSound = true;
        // A Spanish system language selects Spanish, and every other language falls back to
        // English.
        if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "Spanish";
            playerSettings.systemLanguage = "Spanish";
        }
        else
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
            playerSettings.systemLanguage = "English";
        }

        DataManager.Instance.SaveJSON("/PlayerSettings.json", StringSerializationAPI.Serialize(playerSettings.GetType(), playerSettings));
    }

    void CreateDefaultDataForComics()
    {
        _Comics comics = new _Comics();
        DataManager.Instance.SaveJSON("/Comics.json", StringSerializationAPI.Serialize(comics.GetType(), comics));
    }

    void CreateDefaultDataForPlayerStats()
    {
        _PlayerStats playerStats = new _PlayerStats();

        // With zero unlocked chapters, ChapterManager shows the lock overlay on every chapter.
        playerStats.unlockedChapters = 0;

        playerStats.progressChapter0 = 0;
        playerStats.progressChapter1 = 0;
        playerStats.progressChapter2 = 0;
        playerStats.progressChapter3 = 0;
        playerStats.progressChapter4 = 0;

        playerStats.fishesChapter0 = 0;
        playerStats.fishesChapter1 = 0;
        playerStats.fishesChapter2 = 0;
        playerStats.fishesChapter3 = 0;
        playerStats.fishesChapter4 = 0;

        playerStats.fishesCounter = 0;
        playerStats.laudanoCounter = 0;
        playerStats.inkCounter = 0;

        playerStats.tutorial1Completed = false;
        playerStats.tutorial2Completed = false;

        // Ten flags, indexed by the achievement numbers that AchievementsWinner stores.
        playerStats.achievemenents = new bool[10];

        // Nine flags, matching GetDupinName's cases 0 to 8. Entry 0 ("reddeath") starts unlocked,
        // so that report is open from the first run.
        playerStats.dupinReports = new bool[9];
        playerStats.dupinReports[0] = true;

        DataManager.Instance.SaveJSON("/PlayerStats.json", StringSerializationAPI.Serialize(playerStats.GetType(), playerStats));
    }

    void CreateDefaultDataForPhrasesByChapters()
    {
        // One entry per chapter, five in all, each filled by the loop below.
        _PhrasesByChapters[] phrasesByChapters = new _PhrasesByChapters[5];
        for(int i=0; i<5;++i)
        {
            phrasesByChapters[i] = new _PhrasesByChapters();
        }
        DataManager.Instance.SaveJSON("/PhrasesByChapters.json", StringSerializationAPI.Serialize(phrasesByChapters.GetType(), phrasesByChapters));
    }

    public void ResetDefaultPhrasesForChapter(int currentChapter)
    {
        _PhrasesByChapters[] phrasesByChapters = new _PhrasesByChapters[5];
        phrasesByChapters = (_PhrasesByChapters[])StringSerializationAPI.Deserialize(phrasesByChapters.GetType(), DataManager.Instance.LoadJSON("/PhrasesByChapters.json"));
        // Only the entry at currentChapter is replaced. A chapter outside 0 to 4 changes nothing,
        // and the file is written back as it was.
        for (int i = 0; i < 5; ++i)
        {
            if (i == currentChapter)
            {
                phrasesByChapters[i] = new _PhrasesByChapters();
            }
        }
        DataManager.Instance.SaveJSON("/PhrasesByChapters.json", StringSerializationAPI.Serialize(phrasesByChapters.GetType(), phrasesByChapters));
    }

    void CreateDefaultDataForFishesInLevels()
    {
        _FishesInLevel[] fishesInLevel = new _FishesInLevel[5];
        for (int i = 0; i < fishesInLevel.Length; ++i)
        {
            fishesInLevel[i] = new _FishesInLevel();
        }
        DataManager.Instance.SaveJSON("/FishesInLevels.json", StringSerializationAPI.Serialize(fishesInLevel.GetType(), fishesInLevel));
    }
}
