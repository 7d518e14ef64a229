/*
 * Tracks the letters of the current level's word. Awake loads the word, Start fills the letter
 * list and shows one '_ ' blank per letter, and CheckLetter fills the matching position when a
 * collected letter is still needed. Each change rewrites both the on-screen text and
 * PlayerStatsManager's WordPickedUpByPlayer, which the end wall and score screen compare with the
 * word.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WordManager : MonoBehaviour {

    public static WordManager Instance;

    #region Variables...

    /// <summary>
    /// Text that reprezent the word that must complete
    /// </summary>
    public Text textWordToComplete;
    public string wordEmpty;

    // list of letters 
    public List<string> lettersList = new List<string>();
    // positions filled
    public List<int> positionsFilledList = new List<int>();
    // text of word to complete list
    public List<string> wordToCompleteList = new List<string>();
    // correct letters counter
    int correctLettersCounter = 0;

    string word = string.Empty;

	#endregion
    #region Properties...
    public string Word {
        get {
            return word;
        }
    }

    #endregion
	// Use this for initialization
	void Awake () {
        Instance = this;
        // Loaded in Awake so the word is ready before Start builds the blanks from it.
        word = I2.Loc.ScriptLocalization.Get("Word_" + PlayerStatsManager.Instance.CurrentChapter + "_" + PlayerStatsManager.Instance.IndexOfCurrentPhrase);
    }

    void Start() {
        CheckLettersOfWord();
    }
	
	/// <summary>
	/// Takes the first remaining match and marks it '-', so repeated letters fill positions left to
	/// right: in LOOK the first O fills index 1 and the next fills index 2. Returns false when the
	/// letter is not left.
	/// </summary>
	public bool CheckLetter (string letter) {
        if (lettersList.Contains(letter)) {
            int position = lettersList.IndexOf(letter);
            correctLettersCounter++;
            lettersList[position] = "-";
            AddLetterToWordToComplete(position, letter);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Green while the letter is still needed; white once every copy is used or when it is not in
    /// the word.
    /// </summary>
    public Color GetLetterColor(string letter) {
        if (lettersList.Contains(letter)) {
            return Color.green;
        } else {
            return Color.white;
        }
    }

    /// <summary>
    /// The loop writes only when i equals the position and that slot is unfilled, so each slot is
    /// set once; the text and collected word are then rebuilt from all slots.
    /// </summary>
    private void AddLetterToWordToComplete(int position, string letter) {
        textWordToComplete.text = string.Empty;
        PlayerStatsManager.Instance.WordPickedUpByPlayer = string.Empty;
        char[] wordLetters = word.ToCharArray();

        // Adding letter to position filled
        for (int i = 0; i < wordLetters.Length; i++) {
            if (!positionsFilledList.Contains(position)) {
                if (i == position) {
                    positionsFilledList.Add(position);
                    wordToCompleteList[position] = letter;
                }
            }
        }

        // Printing again to the text the letters 
        for (int i = 0; i < wordToCompleteList.Count; i++) {
            textWordToComplete.text += wordToCompleteList[i];
            PlayerStatsManager.Instance.WordPickedUpByPlayer += wordToCompleteList[i];
        }
    }

    private void CheckLettersOfWord() {
        lettersList.Clear();
        PlayerStatsManager.Instance.WordPickedUpByPlayer = string.Empty;
        char[] wordLetters = word.ToCharArray();

        for (int i = 0; i < wordLetters.Length; i++) {
            // adding letter to list
            lettersList.Add((wordLetters[i]).ToString());
            // adding empty space for word 
            wordToCompleteList.Add("_ ");
            // setting text for word in the beginning
            textWordToComplete.text += wordToCompleteList[i];
            PlayerStatsManager.Instance.WordPickedUpByPlayer += wordToCompleteList[i];
        }
    }
}
