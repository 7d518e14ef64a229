using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is responsible for generating all gameplay items in game, 
/// taking into account the current word in use by WordManager and other parameters.
/// </summary>

public class LevelItemsGenerator : MonoBehaviour {

    #region "==Fields==" 

    //Current instance:
    public static LevelItemsGenerator Instance;

    //Items Prefabs:
    [Space, Header("Items Prefabs:")]
    public GameObject letterPrefab;
    public GameObject laudanoPrefab;
    public GameObject inkPrefab;
    public GameObject fishPrefab;
    public GameObject minePrefab;

    //Level Settings:
    [Space, Header("Level Settings:")]
    public float[] cellsDistance;
    [Range(3, 5)]
    public int levelLettersMultiplier = 3;
    [Range(2, 3)]
    public int wordLevelLettersMultiplier = 2;
    /// <summary>
    /// Percentage of spawned letters after which Red Dead is activated; 70 of 15 letters gives
    /// integer 1050 / 100 = 10.
    /// </summary>
    public int percentOfLevelToSpawnRedDead = 70;
    public int laudanoFrequencyByLetters = 8;
    public int inkFrequencyByLetters = 8;
    public int mineFrequencyByLetters = 6;

    //Private and internal gameplay variables
    private string currentWord; 
    /// <summary>
    /// Counts only the letters that actually spawn; horizontalLettersPositions holds one extra
    /// entry past this count, used for the end wall.
    /// </summary>
    private int totalLevelLetters;
    private int letterCounter;
    private int totalLaudanoItems;
    private int totalInkItems;
    private int totalMineItems;
    private int totalLevelItems;
    private int itemCounter;
    private float maxItemSeparation;
    private float[] internalCellsDistance;
    public float[] letterVerticalSlots;
    public float[] itemVerticalSlots;
    private Transform itemsHolder;
    private int letterCountToSpawnRedDead;
    private RedDeadController redDeadController;
    private string setOfLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    private int totalFishItems = 3;

    #endregion



    #region "==Lists==" 

    public List<string> levelLettersList = new List<string>();

    public List<float> horizontalLettersPositions = new List<float>();

    public List<Item> itemsList = new List<Item>();

    public List<float> horizontalItemPositions = new List<float>();

    [Serializable]
    public enum Item
    {
        Mine, 
        Laudano, 
        Ink, 
        Fish
    }

    #endregion   



    #region "==Auxiliary attributes==" 

    private string holderName = "Items";

    #endregion

    
    //Current instance:
    void Awake() {
        Instance = this;
    }

    void Start() {

        //Gets RedDead object on scene:
        redDeadController = FindObjectOfType<RedDeadController>();

        //Creates items holder:
        itemsHolder = new GameObject(holderName).transform;

        //Gets the current word in use:
        currentWord = WordManager.Instance.Word;

        //Changes the mine frequency by letters, if current level is not from chapter one and is the boss level:
        if (PlayerStatsManager.Instance.CurrentChapter != 1 && PlayerStatsManager.Instance.CurrentLevelOfChapter == 0) {
            // A zero frequency means no mines; CalculateItemsFrequency checks for zero before
            // dividing, so this cannot divide by zero.
            mineFrequencyByLetters = 0;
        }

        //Initialize gameplay variables:
        InitializeSlots();

        //Initialize letters parameters:
        InitializeLetters();

        //Initialize cells parameters:
        InitializeCellsDistance();

        //Calculates the horizontal positions of each letter:
        InitializeLettersPositions();

        //Initialize items parameters:
        InitializeItems();

        //Calculates the horizontal positions of each item:
        InitializeItemsPositions();

        //Activates the initial letters to start items spawn:
        StartToSpawnLetters();

        //Activates the initial items to start items spawn:
        StartToSpawnItems();

    }

    //Initialize gameplay variables:
    private void InitializeSlots() {
        //Sets the vertical positions for letters:
        letterVerticalSlots = new float[] { 3.35f, 0.65f, -2.05f };

        //Sets the vertical positions for items:
        itemVerticalSlots = new float[] { 4.5f, 1.8f, -0.9f };
    }

    //Initialize letters parameters:
    private void InitializeLetters() {

        //Initializes variables related to all letters in Level:
        letterCounter = 0;
        // Level letters scale with word length; a 5-letter word with multiplier 3 gives 15 letters
        // in the level, of which the rest of this method fills the word's share and the random
        // share.
        totalLevelLetters = currentWord.Length * levelLettersMultiplier;

        //Gets the amount of letters in Level related to WordManager Word:
        int totalWordInLevel = currentWord.Length * wordLevelLettersMultiplier;

        //Gets the amount of letters in Level related to Alphabet:
        int totalAlphabetInLevel = totalLevelLetters - totalWordInLevel;

        //Adds all letters form Word in level:
        for (int i = 0; i < currentWord.Length; i++) {
            // Every word letter appears wordLevelLettersMultiplier times, so a 5-letter word with
            // multiplier 2 contributes 10 letters, leaving 15 - 10 = 5 drawn from the alphabet.
            for (int j = 0; j < wordLevelLettersMultiplier; j++) {
                levelLettersList.Add(currentWord.Substring(i, 1));
            }           
        }

        //Adds all letters from Alphabet in level:
        for (int i = 0; i < totalAlphabetInLevel; i++) {
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // the 26 characters.
            levelLettersList.Add(setOfLetters[UnityEngine.Random.Range(0, setOfLetters.Length)].ToString());
        }       

        //Set letters random positions in game:
        Utils.ShuffleList<string>(levelLettersList);

        //Calculates the instant to spawn Red Dead:
        letterCountToSpawnRedDead = (percentOfLevelToSpawnRedDead * totalLevelLetters) / 100;
    }

    //Initialize cells parameters:
    private void InitializeCellsDistance() {

        //Initialize game cells with horizontal distances in map:
        if (cellsDistance.Length == 0) {
            // An empty inspector array would leave no spacing to choose from, so fall back to 12,
            // 24 and 36 units.
            cellsDistance = new float[] { 12, 24, 36 };
        }

        //Calculates internal positions based on cells distances:
        internalCellsDistance = new float[cellsDistance.Length];
        for (int i = 0; i < cellsDistance.Length; i++) {
            // Half of each cell is the actual step between letters; the defaults give steps of 6,
            // 12 or 18.
            internalCellsDistance[i] = cellsDistance[i] / 2;
        }
    }

    //Calculates the horizontal positions of each letter:
    private void InitializeLettersPositions() {

        //Initializes the first letter horizontal position:
        horizontalLettersPositions.Add(internalCellsDistance[0] + 3);

        //Initializes all horizontal positions for letters in stage:
        for (int i = 0; i < totalLevelLetters; i++) {
            // Each position builds on the previous one, so the list ends with totalLevelLetters +
            // 1 entries; the last one is past the final letter and marks the wall.
            float lastPosition = horizontalLettersPositions[i];
            float nextPosition = lastPosition + GetRandomHorizontalPositionForLetter();
            horizontalLettersPositions.Add(nextPosition);
        }
    }

    //Calculates the horizontal positions of each item:
    private void InitializeItemsPositions() {

        // The first item starts 9 to 12 units after the first half-cell, so with the default cells
        // it lands between 15 and 18.
        horizontalItemPositions.Add(internalCellsDistance[0] + UnityEngine.Random.Range(9f, 12f));
        // Items share the span from the first item to the wall position evenly; with the wall at
        // 150, the first item at 15 and 9 items, each slot is 15 wide. Zero items divides by zero
        // and yields infinity, but the loop below then does not run.
        maxItemSeparation = (horizontalLettersPositions[totalLevelLetters] - horizontalItemPositions[0]) / totalLevelItems;

        // One item position already exists, so only totalLevelItems - 1 more are added.
        for (int i = 0; i < totalLevelItems - 1; i++) {
            float nextPosition = GetRandomHorizontalPositionForItem(i);
            horizontalItemPositions.Add(nextPosition);
        }
    }

    //Activates the initial letters to start items spawn:
    private void StartToSpawnLetters() {
        // Four letters are placed ahead of the player; after that each call to SpawnNextLetter
        // adds one more.
        for (int i = 0; i < 4; i++) {
            SpawnNextLetter();
        }
    }

    //Activates the initial items to start items spawn:
    private void StartToSpawnItems() {
        // Three items are placed ahead; later ones come through SpawnNextItem.
        for (int i = 0; i < 3; i++) {
            SpawnNextItem();
        }
    }

    //Initialize items parameters:
    private void InitializeItems() {
        //Initialize the frequency of each item in game:
        CalculateItemsFrequency();

        //Initialize items list:
        CreateItemsList();
    }

    //Initialize the frequency of each item in game:
    private void CalculateItemsFrequency() {

        //Calculates the frequency of Laudano in level
        if (laudanoFrequencyByLetters == 0) {
            totalLaudanoItems = 0;
        }
        else {
            // Integer division: 15 letters at a frequency of 8 gives one Laudano, and fewer than 8
            // letters gives none.
            totalLaudanoItems = totalLevelLetters / laudanoFrequencyByLetters;
        }

        //Calculates the frequency of Ink in level
        if (inkFrequencyByLetters == 0) {
            totalInkItems = 0;
        }
        else {
            totalInkItems = totalLevelLetters / inkFrequencyByLetters;
        }

        //Calculates the frequency of Mines in level
        if (mineFrequencyByLetters == 0) {
            totalMineItems = 0;
        }
        else {
            totalMineItems = totalLevelLetters / mineFrequencyByLetters;
        }

        //Calculates the frequency of Fishes in level
        int fishesInLevel = PlayerStatsManager.Instance.fishesInLevel[PlayerStatsManager.Instance.CurrentChapter].fishesInLevel[PlayerStatsManager.Instance.CurrentLevelOfChapter];
        totalFishItems = 3 - fishesInLevel;
        // Keeps the count from going negative if the stored value is higher than 3.
        if (totalFishItems < 0) {
            totalFishItems = 0;
        }
    }

    //Initialize items list:
    private void CreateItemsList() {

        //Fill all items in array:
        for (int i = 0; i < totalLaudanoItems; i++) {
            itemsList.Add(Item.Laudano);            
        }
        for (int i = 0; i < totalMineItems; i++) {
            itemsList.Add(Item.Mine);
        }
        for (int i = 0; i < totalInkItems; i++) {
            itemsList.Add(Item.Ink);
        }
        for (int i = 0; i < totalFishItems; i++) {
            itemsList.Add(Item.Fish);
        }

        //Set items random positions in game:
        totalLevelItems = itemsList.Count;
        Utils.ShuffleList<Item>(itemsList);
    }

    //Instantiates a letter indexed in letter list.
    private void SpawnLetter(int indexPosition) {

        //Spawns the next letter on the scene:
        Vector3 newLetterPosition = new Vector3(horizontalLettersPositions[letterCounter], GetSlotVerticalPositionForLetter(), 2);
        GameObject newLetter = PoolManager.Instance.GetObjectFromPool(letterPrefab, newLetterPosition);

        //Sets the current letter of Spawn:
        TextMesh newLetterText = newLetter.GetComponentInChildren<TextMesh>();
        newLetterText.text = levelLettersList[indexPosition];

        //Gets the color of letter based on WordManager Instance:
        if (GameManager.Instance.IsLaudanoActive) {
            // While Laudano is active, new letters take its colouring so they match letters
            // already on screen.
            newLetterText.color = WordManager.Instance.GetLetterColor(newLetterText.text);
        }
        else {
            newLetterText.color = Color.white;
        }

        //Sets the current letter as child of Items holder:
        newLetter.transform.parent = itemsHolder;
    }

    //Instantiates an item on game world.
    private void SpawnItem(GameObject itemPrefab, Vector3 position) {

        GameObject newItem = null;

        //If the item is Fish, spawns automatically in high position:
        if (itemPrefab != fishPrefab) {
            newItem = PoolManager.Instance.GetObjectFromPool(itemPrefab, position);
        }
        else {
            // Fish ignore the random item slot and always sit at a fixed high line.
            newItem = PoolManager.Instance.GetObjectFromPool(fishPrefab, new Vector3(position.x, 6.15f, 2));
        }

        //Sets the current item as a child from Items holder:
        newItem.transform.parent = itemsHolder;
    }

    //Gets a random horizontal position for letters in game.
    private float GetRandomHorizontalPositionForLetter() {
        return internalCellsDistance[UnityEngine.Random.Range(0, internalCellsDistance.Length)];
    }

    //Gets a random horizontal position for items in game.
    private float GetRandomHorizontalPositionForItem(int indexPosition) {
        // Item i + 1 is placed somewhere inside its own slot, measured from the first item.
        return horizontalItemPositions[0] + UnityEngine.Random.Range(maxItemSeparation * (indexPosition + 1), maxItemSeparation * (indexPosition + 2));
    }

    //Gets a random vertical aspect position for letters on game.
    private float GetSlotVerticalPositionForLetter() {
        int randomVerticalPositionIndex = UnityEngine.Random.Range(0, letterVerticalSlots.Length);
        return letterVerticalSlots[randomVerticalPositionIndex];
    }

    //Gets a random vertical aspect position for items on game.
    private float GetSlotVerticalPositionForItem() {
        int randomVerticalPositionIndex = UnityEngine.Random.Range(0, itemVerticalSlots.Length);
        return itemVerticalSlots[randomVerticalPositionIndex];
    }

    //Gets the right sprite prefab form specified item.
    private GameObject GetItemPrefab(Item currentItem) {

        if (currentItem == Item.Ink) {
            return inkPrefab;
        }
        else if (currentItem == Item.Laudano) { 
            return laudanoPrefab;
        }
        else if (currentItem == Item.Fish) {
            return fishPrefab;
        }
        else {
            // Mine is the fallback for any value not matched above.
            return minePrefab;
        }
    }

    //Spawns the level ending wall.
    private void SpawnEndLevelWall(float horizontalPositionToSpawn) {
        //Spawns the wall:
        PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.levelEndWallPrefab,
            new Vector3(horizontalPositionToSpawn + 2.5f, 1f, 0f));
    }

    #region "==Public Actions==" 

    //Peforms actions to spawn another passing letter in Level:
    public void SpawnNextLetter() {

        //Spawns a new letter:
        if (letterCounter < totalLevelLetters) {
            SpawnLetter(letterCounter);
            letterCounter++;
        }
        //If all letters set, spawns the ending wall:
        else {
            // Once the letters run out, every later call spawns another wall at the same position.
            GameManager.Instance.IsLevelGenerationEnded = true;
            SpawnEndLevelWall(horizontalLettersPositions[totalLevelLetters]);
        }

        //Activates RedDead animation when the current letter has met:
        if (letterCounter == letterCountToSpawnRedDead && redDeadController.IsRedDeadActive == false) {
            redDeadController.ActiveRedDead();            
        }
    }

    //Peforms actions to spawn another passing item in Level:
    public void SpawnNextItem() {        

        //If there is another item to spawn:
        if (itemCounter < totalLevelItems) {

            //Creates the next item on map:
            Item currentItem = itemsList[itemCounter];
            Vector3 newItemPosition = new Vector3(horizontalItemPositions[itemCounter], GetSlotVerticalPositionForItem(), 2);
            SpawnItem(GetItemPrefab(currentItem), newItemPosition);
            itemCounter++;            
        }
    }

    #endregion
}
