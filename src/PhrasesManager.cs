/*
 * Sets up the screen shown before a level. It shows the boss or normal-level container, chooses
 * this play's phrase for the chapter, and shows the chapter's title, level numeral, image and the
 * phrase with a blank. Phrase use is tracked in PhrasesByChapters.json. The chosen index goes to
 * PlayerStatsManager and its localized word to currentWord. Starting the level may send a start
 * event for the chapter's first level, then loads the loading scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhrasesManager : MonoBehaviour
{
    public Text chapterTitleText;
    public Text chapterNumberText;
    public Text chapterWordText;
    public Text phraseText;
    public GameObject[] chapterImages;

    public GameObject normalLevelContainer;
    public GameObject finalBossContainer;

    public string currentWord;

    public _PhrasesByChapters[] phrasesByChapter;

    private int currentChapter;

    private int currentLevelOfChapter;

    private int indexOfCurrentPhrase;

    public Sound buttonSound;

    private LevelAnalytics levelAnalytics;

    void Start()
    {
        currentChapter = PlayerStatsManager.Instance.CurrentChapter;
        currentLevelOfChapter = PlayerStatsManager.Instance.CurrentLevelOfChapter;
        levelAnalytics = FindObjectOfType<LevelAnalytics>();

        if (currentLevelOfChapter == 4) finalBossContainer.SetActive(true);
        else normalLevelContainer.SetActive(true);

        phrasesByChapter = new _PhrasesByChapters[5];

        phrasesByChapter = (_PhrasesByChapters[])StringSerializationAPI.Deserialize(phrasesByChapter.GetType(),
                                                                                   DataManager.Instance.LoadJSON("/PhrasesByChapters.json"));
        InitializaPhrase();
        SetTitleDescriptionAndImageForCurrentChapter();
    }

    private void InitializaPhrase()
    {
        // The first level of chapter 0 always uses phrase 0. Elsewhere phrase 0 is marked used, so
        // the random draw never returns it, and then a free phrase is drawn and marked. When none
        // is left, DefaultDataGenerator, if present, resets the chapter's phrases and phrase 0 is
        // used.
        if (PlayerStatsManager.Instance.CurrentChapter == 0 && PlayerStatsManager.Instance.CurrentLevelOfChapter == 0)
            indexOfCurrentPhrase = 0;
        else
        {
            if (!phrasesByChapter[currentChapter].lockedPhrasesInChapters[0])
                phrasesByChapter[currentChapter].lockedPhrasesInChapters[0] = true;

            indexOfCurrentPhrase = GetRandomIndexPhrase();
            // 100 is the value GetRandomIndexPhrase returns when every slot of the chapter is
            // already used.
            if (indexOfCurrentPhrase == 100)
            {
                if (FindObjectOfType<DefaultDataGenerator>())
                    FindObjectOfType<DefaultDataGenerator>().ResetDefaultPhrasesForChapter(PlayerStatsManager.Instance.CurrentChapter);

                indexOfCurrentPhrase = 0;
            }
            else
            {
                phrasesByChapter[currentChapter].lockedPhrasesInChapters[indexOfCurrentPhrase] = true;
                DataManager.Instance.SaveJSON("/PhrasesByChapters.json",
                                        StringSerializationAPI.Serialize(phrasesByChapter.GetType(), phrasesByChapter));
            }
        }
        PlayerStatsManager.Instance.IndexOfCurrentPhrase = indexOfCurrentPhrase;
        currentWord = I2.Loc.ScriptLocalization.Get("Word_" + currentChapter + "_" + indexOfCurrentPhrase);
    }

    private int GetRandomIndexPhrase()
    {
        // Collects the indices of slots still false and returns one of them at random; with 15
        // slots of which 3 are free, each of those 3 is equally likely.
        List<int> freePhrases = new List<int>();

        for (int index = 0; index < phrasesByChapter[currentChapter].lockedPhrasesInChapters.Length; index++)
        {
            if (!phrasesByChapter[currentChapter].lockedPhrasesInChapters[index])
                freePhrases.Add(index);
        }

        if (freePhrases.Count > 0)
            return freePhrases[Random.Range(0, freePhrases.Count)];

        return 100;
    }

    private void SetTitleDescriptionAndImageForCurrentChapter()
    {
        for (int index = 0; index < 5; index++)
        {
            if (index == currentChapter)
                chapterImages[index].SetActive(true);
            else
                chapterImages[index].SetActive(false);
        }

        chapterTitleText.text = I2.Loc.ScriptLocalization.Get("Chapter_title0" + currentChapter);
        chapterNumberText.text = GetLevelNumber(currentLevelOfChapter);
        chapterWordText.text = I2.Loc.ScriptLocalization.Get("Chapter_text_word0" + currentChapter);
        phraseText.text = GetSplitPhraseFromI2("Phrase_" + currentChapter + "_" + indexOfCurrentPhrase);

    }

    private string GetLevelNumber(int currentLevelOfChapter)
    {
        switch (currentLevelOfChapter)
        {
            case 0: return "I";
            case 1: return "II";
            case 2: return "III";
            case 3: return "IV";
            case 4: return "V";
            default: return "I";
        }
    }

    private string GetSplitPhraseFromI2(string key)
    {
        string word = I2.Loc.ScriptLocalization.Get(key);
        // The localized phrase must contain a '*'. The text before it and the text up to any next
        // '*' are joined around a blank, so A*B becomes A ______ B.
        string[] splitWord = word.Split('*');
        return splitWord[0] + " ______ " + splitWord[1];
    }

    public void LoadLevelForCurrentChapter()
    {
        CheckLevelStartAnalytics();

        GameSceneManager.Instance.LoadLevelSceneAsync(buttonSound);
    }

    private void CheckLevelStartAnalytics()
    {
        // The start event goes out only for level 0 of a chapter and only once per chapter,
        // tracked by a level_start PlayerPrefs key with the chapter number appended; an unset key
        // reads as 0.
        if (levelAnalytics != null)
            if (PlayerStatsManager.Instance.CurrentLevelOfChapter == 0)
                if (PlayerPrefs.GetInt("level_start" + PlayerStatsManager.Instance.CurrentChapter) == 0)
                {
                    levelAnalytics.SendLevelStartAnalytics();
                    PlayerPrefs.SetInt("level_start" + PlayerStatsManager.Instance.CurrentChapter, 1);
                }
    }
}
