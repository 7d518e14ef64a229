/*
 * Builds the end-of-story screen for a chapter. It lights the fish icons for the level just
 * played, then advances the level index and chapter progress and shows the chapter image, title
 * and next-story text. It grants chapter-specific achievements and Dupin reports before one
 * CheckForWonAchievements call. Its buttons load MainMenu or Dupin with a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class StoryEndManager : MonoBehaviour {

    /// <summary>
    /// Chapter title
    /// </summary>
    public Text chapterTitleText;
    public Text storyNextText;
    public GameObject[] fishesOn;
    public GameObject[] fishesOff;
    public GameObject[] chapterImages;
    public Sound buttonRavenSound;
    public Sound buttonMenuSound;

    private int currentChapter;
    /// <summary>
    /// Captured before Start increments PlayerStatsManager's level index, so the fish icons use the
    /// level that was just played.
    /// </summary>
    private int currentLevelOfChapter;

    void Start () {
        currentChapter = PlayerStatsManager.Instance.CurrentChapter;
        currentLevelOfChapter = PlayerStatsManager.Instance.CurrentLevelOfChapter;

        #region Fishes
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
        #endregion

        // Unlike ScoreLevelManager, this screen advances the level and adds progress every time it
        // starts, with no win check.
        PlayerStatsManager.Instance.CurrentLevelOfChapter++;
        PlayerStatsManager.Instance.AddProgressToCurrentChapter();

        SetTitleDescriptionAndImageForCurrentChapter();

        // TD_2 is granted for chapter 1 and TD_3 for chapter 3, each only if not already held.
        if (!PlayerStatsManager.Instance.playerStats.achievemenents[AchievementsEnum.TD_2] && currentChapter == 1) {
            AchievementsWinner.Instance.WinAchievement(AchievementsEnum.TD_2);
        }
        if (!PlayerStatsManager.Instance.playerStats.achievemenents[AchievementsEnum.TD_3] && currentChapter == 3) {
            AchievementsWinner.Instance.WinAchievement(AchievementsEnum.TD_3);
        }

        #region Dupin achievmenents
        // Reports 1, 3 and 7 are queued for chapters 0, 1 and 3 when not yet reported; the
        // increment above does not change the chapter.
        if (!PlayerStatsManager.Instance.playerStats.dupinReports[1] && PlayerStatsManager.Instance.CurrentChapter == 0) {
            AchievementsWinner.Instance.dupinWinnerList.Add(1);
        }
        if (!PlayerStatsManager.Instance.playerStats.dupinReports[3] && PlayerStatsManager.Instance.CurrentChapter == 1) {
            AchievementsWinner.Instance.dupinWinnerList.Add(3);
        }
        if (!PlayerStatsManager.Instance.playerStats.dupinReports[7] && PlayerStatsManager.Instance.CurrentChapter == 3) {
            AchievementsWinner.Instance.dupinWinnerList.Add(7);
        } 
        #endregion
        AchievementsWinner.Instance.CheckForWonAchievements();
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
        // Key example: chapter 3 reads Chapter_title03 and Story_text_next3.
        chapterTitleText.text = ScriptLocalization.Get("Chapter_title0" + currentChapter);

        // Setting the description for each chapter
        storyNextText.text = ScriptLocalization.Get("Story_text_next" + currentChapter);
    }

    public void LoadMainMenuWithSound() {
        GameSceneManager.Instance.LoadSceneWithSound("MainMenu", buttonRavenSound);
    }

    public void LoadDupinWithSound() {
        GameSceneManager.Instance.LoadSceneWithSound("Dupin", buttonMenuSound);
    }
}
