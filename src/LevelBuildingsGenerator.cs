/*
 * Builds an endless row of side-by-side buildings from pooled prefabs, picking low, medium and
 * high runs in turn and sometimes placing a trap or a toxic item on a building. Start creates the
 * pools and fills three queues that hand out prefabs in rotation. It then lays six low buildings
 * and one medium or high run, and starts a coroutine chain that adds a random set every 2.5
 * seconds. Every spawn reads the running X position and moves it right by the building's width.
 * The current building type is carried from one set to the next so that no two sets in a row share
 * a type.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelBuildingsGenerator : MonoBehaviour
{
    #region Classes for serialization

    /// <summary>
    /// The only value tested in the shown code is Maelstrom, which places traps at the building's
    /// base instead of at its height.
    /// </summary>
    public enum Level
    {
        Paris,
        London,
        Sea,
        Maelstrom,
        Castle
    }

    #endregion

    #region Public Fields

    /// <summary>
    /// Each list must hold at least numberOfBuildingsByType prefabs, because CreateBuildingsPool
    /// reads indexes 0 to numberOfBuildingsByType - 1. Every prefab needs a BuildingSettings
    /// component, since its width drives spacing.
    /// </summary>
    [Space, Header("Level Prefabs:")]
    public List<GameObject> lowBuildingsPrefabs = new List<GameObject>();
    public List<GameObject> mediumBuildingsPrefabs = new List<GameObject>();
    public List<GameObject> highBuildingsPrefabs = new List<GameObject>();
    public Level currentLevel;

    /// <summary>
    /// numberOfBuildingsByType sets how many prefabs of each list are pooled and rotated;
    /// poolSizeByBuilding is the pool size given for each of those prefabs.
    /// </summary>
    [Space, Header("Level Settings:")]
    public int numberOfBuildingsByType = 12;
    public int poolSizeByBuilding = 2;

    public float firstBuildingPositionX = -3.0f;
    /// <summary>
    /// Both bounds are inclusive: with 2 and 5, a set has 2, 3, 4 or 5 buildings.
    /// </summary>
    public int minConsecutiveForATypeOfBuildings = 2;
    public int maxConsecutiveForATypeOfBuildings = 5;

    /// <summary>
    /// Percent chances compared against a roll of 0 to 99, so 40 means rolls 0 to 39 win, a 40%
    /// chance per building.
    /// </summary>
    public int lowBuildingsTrapProbability = 40;
    public int mediumBuildingsTrapProbability = 25;
    public int highBuildingsTrapProbability = 15;

    /// <summary>
    /// Rolled only when the trap roll failed, so a building never gets both. For low buildings the
    /// real chance is 60% × 10% = 6%.
    /// </summary>
    public int lowBuildingsToxicItemsProbability = 10;
    public int mediumBuildingsToxicItemsProbability = 10;
    public int highBuildingsToxicItemsProbability = 10;

    /// <summary>
    /// Needs at least three entries whenever a trap can spawn: index 0 is used for width 2.15,
    /// index 1 for width 4.45, and index 2 for any other width.
    /// </summary>
    public GameObject[] trapPrefabs;

    public GameObject toxicItemPrefab;

    #endregion

    #region Private Fields

    /// <summary>
    /// Seconds between sets. Start sets it to 2.5 before any coroutine reads it.
    /// </summary>
    private float buildingsGenerationFrequency = 0.0f;

    /// <summary>
    /// Every building is placed at this Y; only X changes from one building to the next.
    /// </summary>
    private float buildingsVerticalPosition = -4.75f;
    /// <summary>
    /// Also used as the count for the medium or high run in SpawnSecondBuildings, so both opening
    /// runs have six buildings.
    /// </summary>
    private int initialLowBuildings = 6;
    private string holderName = "Buildings";

    private Transform buildingsHolder;

    /// <summary>
    /// Each queue hands out prefabs in rotation. A prefab is taken from the front, spawned, and put
    /// back at the end, so with 12 prefabs each one comes back every 12th building of that type.
    /// </summary>
    private Queue<GameObject> lowBuildingsQueue = new Queue<GameObject>();
    private Queue<GameObject> mediumBuildingsQueue = new Queue<GameObject>();
    private Queue<GameObject> highBuildingsQueue = new Queue<GameObject>();

    /// <summary>
    /// Left edge for the next building. Each spawn adds that building's width, so buildings touch
    /// with no gap.
    /// </summary>
    private float currentBuildingSpawnPosition;
    /// <summary>
    /// 0 is low, 1 is medium, and anything else is high. It starts at 0 for the six low buildings,
    /// so the second run is only ever medium or high.
    /// </summary>
    private int currentBuildingType = 0;

    #endregion

    /// <summary>
    /// The order matters: pools and queues must exist before any spawn, and the two opening runs
    /// set currentBuildingSpawnPosition and currentBuildingType before the timed chain continues
    /// from them.
    /// </summary>
    void Start()
    {
        buildingsGenerationFrequency = 2.5f;
        CreateBuildingsPool();
        SpawnInitialBuildings();
        SpawnSecondBuildings();

        // A zero wait makes the first random set follow on the next coroutine step; later sets
        // wait buildingsGenerationFrequency.
        this.StartCoroutine(SpawnSetOfBuildingsCoroutine(0.0f));
    }

    /// <summary>
    /// Shuffling before enqueuing randomises which prefabs lead each queue and the order in which
    /// they rotate.
    /// </summary>
    void CreateBuildingsPool()
    {
        buildingsHolder = new GameObject(holderName).transform;

        // Shuffle lists for better visuals.
        Utils.ShuffleList<GameObject>(lowBuildingsPrefabs);
        Utils.ShuffleList<GameObject>(mediumBuildingsPrefabs);
        Utils.ShuffleList<GameObject>(highBuildingsPrefabs);

        // Create the traps pool.
        for (int i = 0; i < trapPrefabs.Length; i++)
        {
            // Fifteen instances for each trap prefab and for the toxic item.
            PoolManager.Instance.CreatePool(trapPrefabs[i], 15);
        }

        // Create toxic items pool.
        PoolManager.Instance.CreatePool(toxicItemPrefab, 15);

        // Create buildings pool.
        for (int i = 0; i < numberOfBuildingsByType; i++)
        {
            // Low buildings
            PoolManager.Instance.CreatePool(lowBuildingsPrefabs[i], poolSizeByBuilding);
            // Queue order follows the shuffled list.
            lowBuildingsQueue.Enqueue(lowBuildingsPrefabs[i]);

            // Medium buildings
            PoolManager.Instance.CreatePool(mediumBuildingsPrefabs[i], poolSizeByBuilding);
            mediumBuildingsQueue.Enqueue(mediumBuildingsPrefabs[i]);

            // High buildings
            PoolManager.Instance.CreatePool(highBuildingsPrefabs[i], poolSizeByBuilding);
            highBuildingsQueue.Enqueue(highBuildingsPrefabs[i]);
        }
    }

    /// <summary>
    /// Example: starting at -3.0 with widths 2.15 and 4.45, the first building sits at -3.0, the
    /// second at -0.85, and the third at 3.6. No traps or items are placed here.
    /// </summary>
    private void SpawnInitialBuildings()
    {
        // We start spawning buildings from this position.
        currentBuildingSpawnPosition = firstBuildingPositionX;
               
        // Spawn the first buildings.
        for (int i = 0; i < initialLowBuildings; i++)
        {
            GameObject currentBuilding = lowBuildingsQueue.Dequeue();

            SpawnBuilding(currentBuilding, currentBuildingSpawnPosition);
            currentBuildingSpawnPosition = currentBuildingSpawnPosition + currentBuilding.GetComponent<BuildingSettings>().width;
            lowBuildingsQueue.Enqueue(currentBuilding);
        }
    }

    /// <summary>
    /// currentBuildingType is still 0 here, so GetBuildingType returns 1 or 2 and this run is
    /// medium or high. It is saved so that the first timed set differs from it.
    /// </summary>
    void SpawnSecondBuildings()
    {
        // Get buldings type to spawn.
        var buildingType = GetBuildingType(currentBuildingType);
        // Saved so that the next call to GetBuildingType moves away from this type.
        currentBuildingType = buildingType;

        switch (buildingType)
        {
            case 1: // Spawn medium building.
                {
                    for (int i = 0; i < initialLowBuildings; i++)
                    {
                        GameObject currentBuilding = mediumBuildingsQueue.Dequeue();

                        // Spawn building.
                        SpawnBuilding(currentBuilding, currentBuildingSpawnPosition);

                        // Change spawning position.
                        currentBuildingSpawnPosition = currentBuildingSpawnPosition + currentBuilding.GetComponent<BuildingSettings>().width;

                        // Enqueue again.
                        mediumBuildingsQueue.Enqueue(currentBuilding);
                    }

                    break;
                }

            default: // Spawn high building.
                {
                    for (int i = 0; i < initialLowBuildings; i++)
                    {
                        GameObject currentBuilding = highBuildingsQueue.Dequeue();

                        // Spawn building.
                        SpawnBuilding(currentBuilding, currentBuildingSpawnPosition);

                        // Change spawning position.
                        currentBuildingSpawnPosition = currentBuildingSpawnPosition + currentBuilding.GetComponent<BuildingSettings>().width;

                        // Enqueue again.
                        highBuildingsQueue.Enqueue(currentBuilding);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Lays one run of a single building type after the previous run, rolling a trap or toxic item
    /// for each building. It then schedules the next run unless isLastSetOfBuildings is true.
    /// </summary>
    void SpawnSetOfBuildings(bool isLastSetOfBuildings = false)
    {
        // Get buildings type to spawn.
        var buildingType = GetBuildingType(currentBuildingType);

        // The integer Random.Range excludes its upper bound, so the +1 makes the maximum
        // reachable.
        int numberOfBuildingToSpawn = Random.Range(minConsecutiveForATypeOfBuildings, maxConsecutiveForATypeOfBuildings + 1);

        currentBuildingType = buildingType;

        switch(buildingType)
        {
            case 0: // Spawn low building.
                {
                    for (int i = 0; i < numberOfBuildingToSpawn; i++)
                    {
                        GameObject currentBuilding = lowBuildingsQueue.Dequeue();
                        BuildingSettings currentBuildingInfo = currentBuilding.GetComponent<BuildingSettings>();

                        int randomPercent = Random.Range(0, 100);

                        // Example: with probability 40, a roll of 39 places a trap and a roll of
                        // 40 does not.
                        bool isTrapSpawn = lowBuildingsTrapProbability > randomPercent ? true : false;

                        if (isTrapSpawn)
                        {
                            SpawnBuilding(currentBuilding, currentBuildingSpawnPosition, isTrapSpawn, false, currentBuildingInfo);
                        }
                        else
                        {
                            // A second, independent roll, made only on buildings that got no trap.
                            int randomPercentForToxicItem = Random.Range(0, 100);
                            bool isToxicItemSoSpawn = lowBuildingsToxicItemsProbability > randomPercentForToxicItem ? true : false;
                            SpawnBuilding(currentBuilding, currentBuildingSpawnPosition, isTrapSpawn, isToxicItemSoSpawn, currentBuildingInfo);
                        }


                        // Change spawning position.
                        currentBuildingSpawnPosition = currentBuildingSpawnPosition + currentBuildingInfo.width;

                        // Enqueue again.
                        lowBuildingsQueue.Enqueue(currentBuilding);
                    }

                    break;
                }

            case 1: // Spawn medium building.
                {
                    for (int i = 0; i < numberOfBuildingToSpawn; i++)
                    {
                        GameObject currentBuilding = mediumBuildingsQueue.Dequeue();
                        BuildingSettings currentBuildingInfo = currentBuilding.GetComponent<BuildingSettings>();

                        int randomPercent = Random.Range(0, 100);
                        bool isTrapSpawn = mediumBuildingsTrapProbability > randomPercent ? true : false;

                        if (isTrapSpawn)
                        {
                            SpawnBuilding(currentBuilding, currentBuildingSpawnPosition, isTrapSpawn, false, currentBuildingInfo);
                        }
                        else
                        {
                            int randomPercentForToxicItem = Random.Range(0, 100);
                            bool isToxicItemSoSpawn = mediumBuildingsToxicItemsProbability > randomPercentForToxicItem ? true : false;
                            SpawnBuilding(currentBuilding, currentBuildingSpawnPosition, isTrapSpawn, isToxicItemSoSpawn, currentBuildingInfo);
                        }

                        // Change spawning position.
                        currentBuildingSpawnPosition = currentBuildingSpawnPosition + currentBuilding.GetComponent<BuildingSettings>().width;

                        // Enqueue again.
                        mediumBuildingsQueue.Enqueue(currentBuilding);
                    }

                    break;
                }

            default: // Spawn high building.
                {
                    for (int i = 0; i < numberOfBuildingToSpawn; i++)
                    {
                        GameObject currentBuilding = highBuildingsQueue.Dequeue();
                        BuildingSettings currentBuildingInfo = currentBuilding.GetComponent<BuildingSettings>();

                        int randomPercent = Random.Range(0, 100);

                        bool isTrapSpawn = highBuildingsTrapProbability > randomPercent ? true : false;

                        if (isTrapSpawn)
                        {
                            SpawnBuilding(currentBuilding, currentBuildingSpawnPosition, isTrapSpawn, false, currentBuildingInfo);
                        }
                        else
                        {
                            int randomPercentForToxicItem = Random.Range(0, 100);
                            bool isToxicItemSoSpawn = highBuildingsToxicItemsProbability > randomPercentForToxicItem ? true : false;
                            SpawnBuilding(currentBuilding, currentBuildingSpawnPosition, isTrapSpawn, isToxicItemSoSpawn, currentBuildingInfo);
                        }

                        // Change spawning position.
                        currentBuildingSpawnPosition = currentBuildingSpawnPosition + currentBuilding.GetComponent<BuildingSettings>().width;

                        // Enqueue again.
                        highBuildingsQueue.Enqueue(currentBuilding);
                    }

                    break;
                }
        }

        // Keep spawning unless this is the last set of buildings.
        if (!isLastSetOfBuildings)
        {
            // Each set schedules the next one, which keeps the chain going.
            this.StartCoroutine(SpawnSetOfBuildingsCoroutine(buildingsGenerationFrequency));
        }
    }

    /// <summary>
    /// buildingInfo may be null only when trap and toxicItem are both false, as in the opening
    /// runs, because both branches read its width and height.
    /// </summary>
    void SpawnBuilding(GameObject prefab, float horizontalPosition, bool trap = false, bool toxicItem = false, BuildingSettings buildingInfo = null)
    {
        GameObject currentBuilding = PoolManager.Instance.GetObjectFromPool(prefab, new Vector2(horizontalPosition, buildingsVerticalPosition));
        // Parents the building under the Buildings holder.
        currentBuilding.transform.parent = buildingsHolder;

        if (trap)
        {
            GameObject trapToSpawn = null;
            // Exact float match on the prefab's width. A width of 2.15 or 4.45 selects its own
            // trap, and any other width falls through to trapPrefabs[2].
            if (buildingInfo.width == 2.15f)
            {
                trapToSpawn = PoolManager.Instance.GetObjectFromPool(trapPrefabs[0], Vector2.zero);
            }
            else if (buildingInfo.width == 4.45f)
            {
                trapToSpawn = PoolManager.Instance.GetObjectFromPool(trapPrefabs[1], Vector2.zero);
            }
            else
            {
                trapToSpawn = PoolManager.Instance.GetObjectFromPool(trapPrefabs[2], Vector2.zero);
            }

            trapToSpawn.transform.parent = currentBuilding.transform;

            // Traps sit one unit right of the building's left edge. In Maelstrom they are at Y 0;
            // elsewhere they are at the building's trap height.
            if(currentLevel == Level.Maelstrom)
                trapToSpawn.transform.localPosition = new Vector2(1.00f, 0.0f);
            else
                trapToSpawn.transform.localPosition = new Vector2(1.00f, buildingInfo.height);
        }

        if (toxicItem)
        {
            GameObject toxicItemToSpawn = PoolManager.Instance.GetObjectFromPool(toxicItemPrefab, Vector2.zero);
            toxicItemToSpawn.transform.parent = currentBuilding.transform;
            // Centred across the building's width at its height. Example: width 4.45 gives local X
            // 2.225.
            toxicItemToSpawn.transform.localPosition = new Vector2(buildingInfo.width * 0.5f, buildingInfo.height);
        }
    }

    /// <summary>
    /// Returns 0 (low), 1 (medium) or 2 (high), and never the same type as currentType. From 0 it
    /// returns 1 or 2, from 1 it returns 2 or 0, and from any other value it returns 0 or 1, each
    /// with even odds.
    /// </summary>
    int GetBuildingType(int currentType)
    {
        // The integer Range excludes 2, so this is 0 or 1.
        int randomPercent = Random.Range(0, 2);

        switch(currentType)
        {
            case 0: // Last building was the low one.
                {
                    if (randomPercent == 0) // Spawn Medium Buildings.
                    {
                        return 1;
                    }
                    else
                    {
                        return 2;
                    }

                }

            case 1: // Last building was the medium one.
                {
                    if (randomPercent == 0) // Spawn High Buildings.
                    {
                        return 2;
                    }
                    else
                    {
                        return 0;
                    }
                }

            default: // Last building was the high one.
                {
                    if (randomPercent == 0) // Spawn Low Buildings.
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }

                }
        }
    }

    #region Coroutines

    /// <summary>
    /// The end flag is read after the wait. When it is true, this set is still spawned but the
    /// chain stops after it.
    /// </summary>
    private System.Collections.IEnumerator SpawnSetOfBuildingsCoroutine(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        SpawnSetOfBuildings(GameManager.Instance.IsLevelGenerationEnded);
    }

    #endregion
}
