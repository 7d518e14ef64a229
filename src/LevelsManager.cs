/*
 * Drives the chapter screen of the menu and declares the plain serializable records that the
 * game's JSON save files load into. On start it reads the current chapter, its level progress and
 * its fish count from PlayerStatsManager. It then fills the title, description and image from
 * localized text, switches each level marker between its on and off object, and sizes the fish
 * bar. Choosing a level stores it in PlayerStatsManager and loads either the chapter's comic scene
 * or PlayChapter. That choice and the comics button both read the current chapter's flag in
 * PlayerStatsManager.comics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Language name and sound switch kept in PlayerSettings.json; PlayerSettingsManager treats only
/// the exact value Spanish as Spanish, and a false sound flag as sound off.
/// </summary>
[System.Serializable]
public class _PlayerSettings
{
    public string systemLanguage;
    public bool systemSound;
}
[System.Serializable]
public class _PlayerStats
{ 
    /// <summary>
    /// Per-chapter counters are separate numbered fields rather than arrays, so PlayerStatsManager
    /// reaches each one through a switch on the chapter from 0 to 4; unlockedChapters is only ever
    /// raised there.
    /// </summary>
    public int unlockedChapters, progressChapter0, progressChapter1, progressChapter2, progressChapter3, progressChapter4,
        fishesChapter0, fishesChapter1, fishesChapter2, fishesChapter3, fishesChapter4, fishesCounter, laudanoCounter, inkCounter;
    public bool tutorial1Completed, tutorial2Completed;
    public bool[] achievemenents;
    public bool[] dupinReports;
}
[System.Serializable]
public class _PhrasesByChapters
{
    /// <summary>
    /// Fifteen phrase slots per chapter; PhrasesManager sets a slot to true once that phrase has
    /// been used and draws the next phrase from the slots still false.
    /// </summary>
    public bool[] lockedPhrasesInChapters = new bool[15];
}
[System.Serializable]
public class _FishesInLevel
{
    public int[] fishesInLevel = new int[5];
}
[System.Serializable]
public class _Comics
{
    /// <summary>
    /// Comic flags indexed by chapter; a true entry sends the level button straight to PlayChapter
    /// instead of the comic, and also shows the comics button.
    /// </summary>
    public bool[] lockedComics = new bool[6];
}
public class LevelsManager : MonoBehaviour
{
    public Sprite[] chaptersImages;
    public List<string> textChaptersTitles = new List<string>();
    public List<string> textChaptersDescriptions = new List<string>();
    public GameObject[] levelsOn;
    public GameObject[] levelsOff;
    public Text chapterTitleText;
    public Text chapterDescriptionText;
    public Image chapterImage;
    public Text fishCollectedText;
    public RectTransform fishProgressBar;
    public GameObject comicsButton;
    public Sound buttonSound;

    private int currentChapter;
    private int progressOfCurrentChapter;
    private int progressOfFishInCurrentChapter;

    void Start()
    {
        // Menu music starts only when a menu music player exists and global sound has not been
        // disabled.
        if(MenusMusicManager.Instance != null && !SoundManager.Instance.isGlobalSoundDisabled)
        {
            MenusMusicManager.Instance.PlayMusic();
        }
        PlayerPrefs.SetFloat("MusicTime", 0f);
        // Five chapters of localized text are appended, keyed by a zero-padded chapter number, so
        // chapter 3 reads Chapter_title03 and Chapter_description03; the lists are later indexed
        // by chapter.
        for (int i = 0; i < 5; i++)
        {
            textChaptersTitles.Add(I2.Loc.ScriptLocalization.Get("Chapter_title0" + i));
            textChaptersDescriptions.Add(I2.Loc.ScriptLocalization.Get("Chapter_description0" + i));
        }
        currentChapter = PlayerStatsManager.Instance.CurrentChapter;
        progressOfCurrentChapter = PlayerStatsManager.Instance.GetProgressInCurrentChapter();
        progressOfFishInCurrentChapter = PlayerStatsManager.Instance.GetFishesInCurrentChapter();
        SetTitleDescriptionAndImageForCurrentChapter(currentChapter);
        ShowOrHideLevelsOfChapters(progressOfCurrentChapter);
        SetFishInCurrentChapter(progressOfFishInCurrentChapter);
        if (PlayerStatsManager.Instance.comics.lockedComics[PlayerStatsManager.Instance.CurrentChapter]) comicsButton.SetActive(true);
    }

    private void SetTitleDescriptionAndImageForCurrentChapter(int currentChapter)
    {
        chapterTitleText.text = textChaptersTitles[currentChapter];
        chapterDescriptionText.text = textChaptersDescriptions[currentChapter];
        chapterImage.sprite = chaptersImages[currentChapter];
        chapterImage.color = Color.white;
    }

    private void ShowOrHideLevelsOfChapters(int progressOfCurrentChapter)
    {
        // Four level markers follow the chapter's progress: a progress of 2 turns levels 0 and 1
        // on and levels 2 and 3 off, and a progress of 4 or more turns all four on.
        for(int index = 0; index < 4; index++)
        {
            if (progressOfCurrentChapter > index)
            {
                levelsOn[index].SetActive(true);
                levelsOff[index].SetActive(false);
            }
            else
            {
                levelsOn[index].SetActive(false);
                levelsOff[index].SetActive(true);
            }
        }
    }

    private void SetFishInCurrentChapter(int fishInCurrentChapter)
    {
        // The text shows the count out of 15, and the bar's x scale grows by 0.53 per fish, so 15
        // fish give a scale of 7.95 while y and z keep their values.
        fishCollectedText.text = fishInCurrentChapter.ToString() + " /15";
        fishProgressBar.localScale = new Vector3((fishInCurrentChapter * 0.53f), fishProgressBar.localScale.y,
                                                 fishProgressBar.localScale.z);
    }

    public void SetCurrentLevelOfChapter(int currentLevel)
    {
        if(MenusMusicManager.Instance != null)
        {
            MenusMusicManager.Instance.StopMusic();
        }

        // The level is stored before the scene change so the scenes that follow, such as
        // PhrasesManager and LoadingLevel, read it.
        PlayerStatsManager.Instance.CurrentLevelOfChapter = currentLevel;

        // The first time a chapter is played its comic runs before the level; after that the level
        // loads through PlayChapter.
        if (!PlayerStatsManager.Instance.comics.lockedComics[PlayerStatsManager.Instance.CurrentChapter])
            GameSceneManager.Instance.LoadSceneWithSound(GetComicSceneName(PlayerStatsManager.Instance.CurrentChapter), buttonSound);
        else
            GameSceneManager.Instance.LoadSceneWithSound("PlayChapter", buttonSound);
    }

    public void LoadComic()
    {
        if (MenusMusicManager.Instance != null)
        {
            // Music is paused here, whereas choosing a level stops it.
            MenusMusicManager.Instance.PauseMusic();
        }

        GameSceneManager.Instance.LoadSceneWithSound(GetComicSceneName(PlayerStatsManager.Instance.CurrentChapter), buttonSound);
    }

    /// <summary>
    /// Maps a chapter number to its comic scene; unknown values return an empty name.
    /// </summary>
    private string GetComicSceneName(int chapter)
    {
        switch (chapter)
        {
            case 0: return "ComicIntro";
            case 1: return "ComicLondon";
            case 2: return "ComicAnnabel";
            case 3: return "ComicMaelstrom";
            case 4: return "ComicCastle";
            default: return string.Empty;
        }
    }
}
