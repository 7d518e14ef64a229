/*
 * Builds the score screen shown after a level. It shows the chapter image, title and level
 * numeral, and decides win or loss by comparing the collected word with the level's localized
 * word. A win fills the phrase with that word and may grant TD_1, queue Dupin reports, add chapter
 * progress and send a one-time analytics event. A loss shows the player's attempt and sets the
 * phrase's flag to false in the saved PhrasesByChapters file. It then lights one fish icon per
 * recorded fish, grants counter-based achievements, and offers buttons to PlayChapter or Dupin.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using FullSerializer;

public class ScoreLevelManager : MonoBehaviour {

    /// <summary>
    /// Chapter title
    /// </summary>
    public Text chapterTitleText;
    public Text chapterNumberText;

    public Text phraseText;

    public GameObject normalLevelContainer;
    /// <summary>
    /// Indexed by chapter; the title setup touches indices 0 to 4, so it needs at least five
    /// entries.
    /// </summary>
    public GameObject[] chapterImages;

    public GameObject winContainer;
    public GameObject loseContainer;

    /// <summary>
    /// Paired by index with fishesOn, so fishesOff must be at least as long as fishesOn.
    /// </summary>
    public GameObject[] fishesOn;
    public GameObject[] fishesOff;

    public Sound buttonRavenSound;
    public Sound buttonMenuSound;

    private int currentChapter;
    private int currentLevelOfChapter;
    private int indexOfCurrentPhrase;

    private LevelAnalytics levelAnalytics;

    /// <summary>
    /// Set only on a win; LoadMainMenuWithSound reads it to advance the level.
    /// </summary>
    private bool levelWin;

    void Start () {
        levelAnalytics = FindObjectOfType<LevelAnalytics>();

        PlayerPrefs.SetFloat("MusicTime", 0);

        currentChapter = PlayerStatsManager.Instance.CurrentChapter;
        currentLevelOfChapter = PlayerStatsManager.Instance.CurrentLevelOfChapter;
        indexOfCurrentPhrase = PlayerStatsManager.Instance.IndexOfCurrentPhrase;

        normalLevelContainer.SetActive(true);
        SetTitleDescriptionAndImageForCurrentChapter();

        if (CheckIfWin()) {
            levelWin = true;
            winContainer.SetActive(true);
            loseContainer.SetActive(false);

            // Splits the localized phrase on its '*' character and puts the level word where the
            // '*' stood; chapter 2 phrase 3 uses key Phrase_2_3.
            string[] s = ScriptLocalization.Get("Phrase_" + currentChapter + "_" + indexOfCurrentPhrase).Split("*"[0]);
            phraseText.text = s[0] + ScriptLocalization.Get("Word_" + currentChapter + "_" + indexOfCurrentPhrase) + s[1];

            // Each flag is checked before its achievement is granted, so an achievement already
            // held is not granted again.
            if (!PlayerStatsManager.Instance.playerStats.achievemenents[AchievementsEnum.TD_1]) {
                AchievementsWinner.Instance.WinAchievement(AchievementsEnum.TD_1);
            }
            #region Dupin achievmenents
            // Each report is queued for one chapter and level pair that is not yet reported: 1-2
            // gives report 2, 2-1 gives 4, 2-3 gives 5, 3-1 gives 6 and 4-2 gives 8.
            if (!PlayerStatsManager.Instance.playerStats.dupinReports[2] && PlayerStatsManager.Instance.CurrentChapter == 1 && PlayerStatsManager.Instance.CurrentLevelOfChapter == 2) {
                AchievementsWinner.Instance.dupinWinnerList.Add(2);
            }
            if (!PlayerStatsManager.Instance.playerStats.dupinReports[4] && PlayerStatsManager.Instance.CurrentChapter == 2 && PlayerStatsManager.Instance.CurrentLevelOfChapter == 1) {
                AchievementsWinner.Instance.dupinWinnerList.Add(4);
            }
            if (!PlayerStatsManager.Instance.playerStats.dupinReports[5] && PlayerStatsManager.Instance.CurrentChapter == 2 && PlayerStatsManager.Instance.CurrentLevelOfChapter == 3) {
                AchievementsWinner.Instance.dupinWinnerList.Add(5);
            }
            if (!PlayerStatsManager.Instance.playerStats.dupinReports[6] && PlayerStatsManager.Instance.CurrentChapter == 3 && PlayerStatsManager.Instance.CurrentLevelOfChapter == 1) {
                AchievementsWinner.Instance.dupinWinnerList.Add(6);
            }
            if (!PlayerStatsManager.Instance.playerStats.dupinReports[8] && PlayerStatsManager.Instance.CurrentChapter == 4 && PlayerStatsManager.Instance.CurrentLevelOfChapter == 2) {
                AchievementsWinner.Instance.dupinWinnerList.Add(8);
            } 
            #endregion

            // Progress is added only when the level index equals the stored progress for this
            // chapter, the newest level unlocked. Level 2 with progress 2 adds; levels 1 and 3 do not.
            if (PlayerStatsManager.Instance.CurrentLevelOfChapter == GetCurrenLevelInCurrentChapter()) {
                PlayerStatsManager.Instance.AddProgressToCurrentChapter();
            }

            CheckLevelEndAnalytics();
        } else {
            // The five-element array only supplies its type to Deserialize; the result replaces it
            // with what the JSON file holds.
            _PhrasesByChapters[] phrasesByChapters = new _PhrasesByChapters[5];
            phrasesByChapters = (_PhrasesByChapters[])StringSerializationAPI.Deserialize(phrasesByChapters.GetType(), DataManager.Instance.LoadJSON("/PhrasesByChapters.json"));
            // Sets this phrase's lockedPhrasesInChapters entry to false and writes the whole array
            // back to the same file.
            phrasesByChapters[currentChapter].lockedPhrasesInChapters[indexOfCurrentPhrase] = false;
            DataManager.Instance.SaveJSON("/PhrasesByChapters.json", StringSerializationAPI.Serialize(phrasesByChapters.GetType(), phrasesByChapters));

            winContainer.SetActive(false);
            loseContainer.SetActive(true);

            string[] s = ScriptLocalization.Get("Phrase_" + currentChapter + "_" + indexOfCurrentPhrase).Split("*"[0]);
            // Shows the collected word in the gap, which can still contain '_ ' blanks from
            // WordManager.
            phraseText.text = s[0] + PlayerStatsManager.Instance.WordPickedUpByPlayer + s[1];
        }

        // Example: 3 recorded fish with five icons lights indices 0 to 2 and shows 3 and 4 as off.
        int fishesForTier = PlayerStatsManager.Instance.fishesInLevel[currentChapter].fishesInLevel[currentLevelOfChapter];
        for (int i = 0; i < fishesOn.Length; i++) {
            if (i >= fishesForTier) {
                fishesOn[i].SetActive(false);
                fishesOff[i].SetActive(true);
            } else {
                fishesOn[i].SetActive(true);
                fishesOff[i].SetActive(false);
            }
        }

        #region Achievements
        // Thresholds: laudano 15 and 35, fish 15 and 50, ink 5 and 15; each is granted only when
        // not already held.
        if (!PlayerStatsManager.Instance.playerStats.achievemenents[AchievementsEnum.LAUDANO_SMELLERS] && PlayerStatsManager.Instance.playerStats.laudanoCounter >= 15) {
            AchievementsWinner.Instance.WinAchievement(AchievementsEnum.LAUDANO_SMELLERS);
        }
        if (!PlayerStatsManager.Instance.playerStats.achievemenents[AchievementsEnum.LAUDANO_FREAKS] && PlayerStatsManager.Instance.playerStats.laudanoCounter >= 35) {
            AchievementsWinner.Instance.WinAchievement(AchievementsEnum.LAUDANO_FREAKS);
        }
        if (!PlayerStatsManager.Instance.playerStats.achievemenents[AchievementsEnum.FISHY_ONE] && PlayerStatsManager.Instance.playerStats.fishesCounter >= 15) {
            AchievementsWinner.Instance.WinAchievement(AchievementsEnum.FISHY_ONE);
        }
        if (!PlayerStatsManager.Instance.playerStats.achievemenents[AchievementsEnum.FISHY_TEN] && PlayerStatsManager.Instance.playerStats.fishesCounter >= 50) {
            AchievementsWinner.Instance.WinAchievement(AchievementsEnum.FISHY_TEN);
        }
        if (!PlayerStatsManager.Instance.playerStats.achievemenents[AchievementsEnum.INKFOLKS_ONE] && PlayerStatsManager.Instance.playerStats.inkCounter >= 5) {
            AchievementsWinner.Instance.WinAchievement(AchievementsEnum.INKFOLKS_ONE);
        }
        if (!PlayerStatsManager.Instance.playerStats.achievemenents[AchievementsEnum.INKFOLKS_TEN] && PlayerStatsManager.Instance.playerStats.inkCounter >= 15) {
            AchievementsWinner.Instance.WinAchievement(AchievementsEnum.INKFOLKS_TEN);
        }
        // Called once, after all grants above and after any Dupin reports were queued in the win
        // branch.
        AchievementsWinner.Instance.CheckForWonAchievements();
        #endregion
    }

    private void SetTitleDescriptionAndImageForCurrentChapter() {
        // SetActive the image for current chapter
        for (int i = 0; i < 5;i++) {
            if (i == currentChapter) {
                chapterImages[i].SetActive(true);
            } else {
                chapterImages[i].SetActive(false);
            }
        }
        chapterTitleText.text = ScriptLocalization.Get("Chapter_title0" + currentChapter);
        chapterNumberText.text = GetLevelNumber(currentLevelOfChapter);
    }

    /// <summary>
    /// Exact string comparison: for the word CAT with only C and T collected, WordManager leaves C_
    /// T, which does not match.
    /// </summary>
    private bool CheckIfWin() {
        if (PlayerStatsManager.Instance.WordPickedUpByPlayer == I2.Loc.ScriptLocalization.Get("Word_" + currentChapter + "_" + indexOfCurrentPhrase)) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Turns the zero-based level index into a Roman numeral, so index 2 shows III; values outside
    /// 0 to 4 show I.
    /// </summary>
    private string GetLevelNumber(int currentLevelOfChapter) {
        switch (currentLevelOfChapter) {
            case 0:
                return "I";
            case 1:
                return "II";
            case 2:
                return "III";
            case 3:
                return "IV";
            case 4:
                return "V";
            default:
                return "I";
        }
    }

    private string GetPhraseFromI2(string key) {
        string[] s = ScriptLocalization.Get(key).Split("*"[0]);
        return s[0] + " ______ " + s[1];
    }

    /// <summary>
    /// Returns the stored progress for chapters 0 to 4 and 0 for any other chapter; the win branch
    /// compares it with the current level index.
    /// </summary>
    private int GetCurrenLevelInCurrentChapter() {
        switch (PlayerStatsManager.Instance.CurrentChapter) {
            case 0:
                return PlayerStatsManager.Instance.playerStats.progressChapter0;
            case 1:
                return PlayerStatsManager.Instance.playerStats.progressChapter1;
            case 2:
                return PlayerStatsManager.Instance.playerStats.progressChapter2;
            case 3:
                return PlayerStatsManager.Instance.playerStats.progressChapter3;
            case 4:
                return PlayerStatsManager.Instance.playerStats.progressChapter4;
            default:
                return 0;
        }
    }

    /// <summary>
    /// After a win the level index moves to the next level before PlayChapter loads. The increment
    /// also happens when no MenusMusicManager exists, but then no sound plays and no scene loads.
    /// </summary>
    public void LoadMainMenuWithSound() {
        if (levelWin) {
            PlayerStatsManager.Instance.CurrentLevelOfChapter++;
        }
        if (MenusMusicManager.Instance != null) {
            MenusMusicManager.Instance.PlayButtonSound(buttonRavenSound);
            GameSceneManager.Instance.LoadScene("PlayChapter");
        }
    }

    public void LoadDupinWithSound() {
        GameSceneManager.Instance.LoadSceneWithSound("Dupin", buttonMenuSound);
    }

    /// <summary>
    /// Sends the level-end event only for level index 4 and only once per chapter. The PlayerPrefs
    /// key level_complete plus the chapter number reads 0 until it is set to 1 here. Skipped when
    /// Start found no LevelAnalytics.
    /// </summary>
    private void CheckLevelEndAnalytics() {
        if (levelAnalytics != null) {
            if (PlayerStatsManager.Instance.CurrentLevelOfChapter == 4) {
                if (PlayerPrefs.GetInt("level_complete" + PlayerStatsManager.Instance.CurrentChapter) == 0) {
                    levelAnalytics.SendLevelEndAnalytics();
                    PlayerPrefs.SetInt("level_complete" + PlayerStatsManager.Instance.CurrentChapter, 1);
                }
            }
        }
    }
}
