/*
 * Holds the player's progress for the running game. When it wakes it loads stats, per-level fish
 * counts and comic flags from three JSON files, and it tracks the current chapter, level, phrase
 * index and picked-up word that menu and loading scenes read and set. Collecting and progress
 * methods switch on the current chapter to reach the numbered per-chapter fields. Stats are
 * written by SavePlayerData and by the tutorial and progress methods, comic flags by
 * SaveComicsData, and per-level fish counts whenever one rises.
 */
using UnityEngine;
using System;

public class PlayerStatsManager : Singleton<PlayerStatsManager>
{
    public _PlayerStats playerStats;
    public _FishesInLevel[] fishesInLevel;
    public _Comics comics;

    private int currentChapter;
    private int currentLevelOfChapter;
    private int indexOfCurrentPhrase;
    private bool isTutorial1Completed;
    private bool isTutorial2Completed;

    private string wordPickedUpByPlayer;

    public int CurrentChapter
    {
        get { return currentChapter; }
        set
        {
            // Only values above 4 are rejected here.
            if (value > 4)
                throw new ArgumentOutOfRangeException("CurrentChapter", "Chapter level must be a value between 0 and 4");
            currentChapter = value;
        }
    }
    public int CurrentLevelOfChapter
    {
        get { return currentLevelOfChapter; }
        set { currentLevelOfChapter = value; }
    }
    public int IndexOfCurrentPhrase
    {
        get { return indexOfCurrentPhrase; }
        set { indexOfCurrentPhrase = value; }
    }
    public string WordPickedUpByPlayer
    {
        get { return wordPickedUpByPlayer; }
        set { wordPickedUpByPlayer = value; }
    }
    public bool IsTutorial1Completed
    {
        get { return isTutorial1Completed; }
        set { isTutorial1Completed = value; }
    }
    public bool IsTutorial2Completed
    {
        get { return isTutorial2Completed; }
        set { isTutorial2Completed = value; }
    }
    void Awake()
    {
        InitializeData();
    }
    public void InitializeData()
    {
        playerStats = new _PlayerStats();
        // Each record is replaced by what its JSON file deserializes to; the instance created just
        // before only supplies the type. The tutorial flags are copied out so the properties and
        // the SetTutorial methods work on them.
        playerStats = (_PlayerStats)StringSerializationAPI.Deserialize(playerStats.GetType(), DataManager.Instance.LoadJSON("/PlayerStats.json"));
        isTutorial1Completed = playerStats.tutorial1Completed;
        isTutorial2Completed = playerStats.tutorial2Completed;
        fishesInLevel = new _FishesInLevel[5];
        fishesInLevel = (_FishesInLevel[])StringSerializationAPI.Deserialize(fishesInLevel.GetType(), DataManager.Instance.LoadJSON("/FishesInLevels.json"));

        comics = new _Comics();
        comics = (_Comics)StringSerializationAPI.Deserialize(comics.GetType(), DataManager.Instance.LoadJSON("/Comics.json"));

        //Initilization variables
        wordPickedUpByPlayer = string.Empty;
    }
    public void SavePlayerData()
    {
        DataManager.Instance.SaveJSON("/PlayerStats.json", StringSerializationAPI.Serialize(playerStats.GetType(), playerStats));
    }

    public void SaveComicsData()
    {
        DataManager.Instance.SaveJSON("/Comics.json", StringSerializationAPI.Serialize(comics.GetType(), comics));
    }
    /// <summary>
    /// Chapters outside 0 to 4 report zero progress; GetFishesInCurrentChapter follows the same
    /// pattern.
    /// </summary>
    public int GetProgressInCurrentChapter()
    {
        switch (currentChapter)
        {
            case 0: return playerStats.progressChapter0;
            case 1: return playerStats.progressChapter1;
            case 2: return playerStats.progressChapter2;
            case 3: return playerStats.progressChapter3;
            case 4: return playerStats.progressChapter4;
            default: return 0;
        }
    }

    public int GetFishesInCurrentChapter()
    {
        switch (currentChapter)
        {
            case 0: return playerStats.fishesChapter0;
            case 1: return playerStats.fishesChapter1;
            case 2: return playerStats.fishesChapter2;
            case 3: return playerStats.fishesChapter3;
            case 4: return playerStats.fishesChapter4;
            default: return 0;
        }
    }

    /// <summary>
    /// Three counts rise per fish: the chapter's total is capped at 15, the overall fishesCounter
    /// has no cap, and the current level's count is capped at 3. A sixteenth fish in chapter 2
    /// leaves fishesChapter2 at 15 but still raises fishesCounter. Only the per-level counts are
    /// written here, and only when one rises; the stats reach disk on the next SavePlayerData.
    /// </summary>
    public void CollectFishInCurrentChapter()
    {
        switch (currentChapter)
        {
            case 0:
                if (playerStats.fishesChapter0 < 15)
                {
                    playerStats.fishesChapter0++;
                }
                break;
            case 1:
                if (playerStats.fishesChapter1 < 15)
                {
                    playerStats.fishesChapter1++;
                }
                break;
            case 2:
                if (playerStats.fishesChapter2 < 15)
                {
                    playerStats.fishesChapter2++;
                }
                break;
            case 3:
                if (playerStats.fishesChapter3 < 15)
                {
                    playerStats.fishesChapter3++;
                }
                break;
            case 4:
                if (playerStats.fishesChapter4 < 15)
                {
                    playerStats.fishesChapter4++;
                }
                break;
            default: break;
        }
        playerStats.fishesCounter++;
        // Per-level counts are indexed by chapter and then by level, so the current level must
        // fall within the level array loaded for that chapter.
        if (fishesInLevel[currentChapter].fishesInLevel[CurrentLevelOfChapter] < 3)
        {
            fishesInLevel[currentChapter].fishesInLevel[CurrentLevelOfChapter]++;
            DataManager.Instance.SaveJSON("/FishesInLevels.json", StringSerializationAPI.Serialize(fishesInLevel.GetType(), fishesInLevel));

        }
    }

    /// <summary>
    /// The flag is set on both the cached field and the stats record so the property and the saved
    /// file agree, then the stats are saved.
    /// </summary>
    public void SetTutorial1Completed()
    {
        isTutorial1Completed = true;
        playerStats.tutorial1Completed = isTutorial1Completed;
        SavePlayerData();
    }

    public void SetTutorial2Completed()
    {
        isTutorial2Completed = true;
        playerStats.tutorial2Completed = isTutorial2Completed;
        SavePlayerData();
    }

    /// <summary>
    /// Laudano and ink counts change only in memory until SavePlayerData runs.
    /// </summary>
    public void CollectLaudano()
    {
        playerStats.laudanoCounter++;
    }

    public void CollectInk()
    {
        playerStats.inkCounter++;
    }

    /// <summary>
    /// Each call while the chapter's progress is below 4 adds one. A call at 4 instead raises
    /// unlockedChapters to the chapter plus one, never lowering it: for chapter 1 at progress 4,
    /// unlockedChapters 1 becomes 2, while 3 stays 3. Chapter 4 unlocks nothing. The stats are
    /// saved on every call.
    /// </summary>
    public void AddProgressToCurrentChapter()
    {
        switch (currentChapter)
        {
            case 0:
                if (playerStats.progressChapter0 < 4)
                {
                    playerStats.progressChapter0++;
                }
                else
                {
                    if (playerStats.unlockedChapters <= 0)
                        playerStats.unlockedChapters = 1;
                }
                break;
            case 1:
                if (playerStats.progressChapter1 < 4)
                {
                    playerStats.progressChapter1++;
                }
                else
                {
                    if (playerStats.unlockedChapters <= 1)
                        playerStats.unlockedChapters = 2;
                }
                break;
            case 2:
                if (playerStats.progressChapter2 < 4)
                {
                    playerStats.progressChapter2++;
                }
                else
                {
                    if (playerStats.unlockedChapters <= 2)
                        playerStats.unlockedChapters = 3;
                }
                break;
            case 3:
                if (playerStats.progressChapter3 < 4)
                {
                    playerStats.progressChapter3++;
                }
                else
                {
                    if (playerStats.unlockedChapters <= 3)
                        playerStats.unlockedChapters = 4;
                }
                break;
            case 4:
                if (playerStats.progressChapter4 < 4)
                {
                    playerStats.progressChapter4++;
                }
                break;
            default: break;
        }
        SavePlayerData();
    }
}
