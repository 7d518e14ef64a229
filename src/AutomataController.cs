/*
 * Runs a timed boss level in three parts. After a start delay, each part schedules a few trap
 * waves at random times, and the third part also places a wall ahead of the player later on. Each
 * wave turns on boss animation, sound and a red screen, then one second later spawns a row of
 * pooled traps on the top or bottom lane. It may mirror that row on the other lane further ahead
 * and may invert the player's speed. currentLevelPart records the running part, and every random
 * roll reads its per-part settings through it.
 */
using System.Collections;
using UnityEngine;

public class AutomataController : MonoBehaviour
{
    [System.Serializable]
    public struct MinMaxValues
    {
        /// <summary>
        /// Both bounds are inclusive, because GetNumberOfItems adds 1 to maxValue before calling
        /// the exclusive integer Random.Range.
        /// </summary>
        public int minValue;
        public int maxValue;
    }

    public GameObject mainSkillPrefabTop;
    public GameObject mainSkillPrefabBottom;
    public Transform mainSkillTopPosition;
    public Transform mainSkillBottomPosition;
    public GameObject screenRedEffect;
    public Animator bossAnimator;

    public Sound startSound;
    public Sound soundStandardAnimation;
    public Sound[] trapsSounds;
    public Sound firstSkillSound;
    public Sound secondSkillSound;

    PoeController poeController;

    WaitForSeconds startLevelDelay;
    WaitForSeconds stopBossEffectDelay;
    WaitForSeconds spawnRepeatTrapDelay;
    WaitForSeconds spawnAfterEffectsDelay;
    WaitForSeconds secondPartStartDelay;
    WaitForSeconds thirdPartStartLevelDelay;
    WaitForSeconds endLevelDelay;

    const string firstSkillAnimationName = "PrimarySkill";
    const string secondSkillAnimationName = "SecondarySkill";

    /// <summary>
    /// Indexed by currentLevelPart (0 to 2), so each of these per-part arrays needs three entries.
    /// </summary>
    public MinMaxValues[] trapsByPartOfLevel = new MinMaxValues[3];
    /// <summary>
    /// Chance in percent: 0 never fires and 100 always fires, because the roll is 0 to 99.
    /// </summary>
    [Range(0, 100)] public int[] repeatProbabilityByPartOfLevel = new int[3];
    [Range(0, 100)] public int[] secondSkillProbabilityByPartOfLevel = new int[3];
    public float distanceToSpwanNextBossSkill = 5;
    /// <summary>
    /// Set to 0, 1 or 2 as each part begins, and read when each wave fires rather than when it is
    /// scheduled.
    /// </summary>
    int currentLevelPart;
    // Waves whose effects are still on; only the last of them to end switches them off.
    int activeWaves;

    void Awake()
    {
        poeController = FindObjectOfType<PoeController>();
    }

    private void Start()
    {
        // Must run before the enabled check below, since it is what clears enabled.
        CheckForPlayer();
        CreatePoolForSkills();
        DefineDelays();
        // Without a player the level's timeline does not start.
        if (enabled)
            StartCoroutine(StarLevelCoroutine());
        SoundManager.Instance.PlayFxSound(startSound);
    }

    void CheckForPlayer()
    {
        if (poeController == null)
        {
            this.enabled = false;
        }
    }

    void CreatePoolForSkills()
    {
        PoolManager.Instance.CreatePool(mainSkillPrefabTop, 6);
        PoolManager.Instance.CreatePool(mainSkillPrefabBottom, 6);
    }

    /// <summary>
    /// Fixed waits are cached and reused by every coroutine; only the per-wave wait in
    /// SetTrapsCoroutine is built each time, since its length varies.
    /// </summary>
    void DefineDelays()
    {
        startLevelDelay = new WaitForSeconds(2f);
        stopBossEffectDelay = new WaitForSeconds(2.5f);
        spawnAfterEffectsDelay = new WaitForSeconds(1f);
        spawnRepeatTrapDelay = new WaitForSeconds(0.5f);
        secondPartStartDelay = new WaitForSeconds(9f);
        thirdPartStartLevelDelay = new WaitForSeconds(13.5f);
        endLevelDelay = new WaitForSeconds(9.5f);
    }

    IEnumerator StarLevelCoroutine()
    {
        yield return startLevelDelay;
        SoundManager.Instance.PlayFxSound(soundStandardAnimation);
        FirstPartOfLevel();
    }

    void FirstPartOfLevel()
    {
        currentLevelPart = 0;
        // Times count from this part's start. For example, wavedTime 5 puts the first wave in [2,
        // 3) and the second 5 seconds later, in [7, 8). Each is started 1 second early because
        // traps appear 1 second after the effects.
        float wavedTime = Random.Range(4f, 6f);
        float firstSpawnTime = Random.Range(2f, 8f - wavedTime);
        float secondSpawnTime = firstSpawnTime + wavedTime;
        StartCoroutine(SetTrapsCoroutine(firstSpawnTime - 1));
        StartCoroutine(SetTrapsCoroutine(secondSpawnTime - 1));
        // The second part begins 9 seconds after this one.
        StartCoroutine(SecondPartOfLevelCoroutine());
    }

    IEnumerator SecondPartOfLevelCoroutine()
    {
        yield return secondPartStartDelay;
        currentLevelPart = 1;
        // Started here, so the third part begins 13.5 seconds after the second, which is the
        // cutoff used below.
        StartCoroutine(ThirdPartOfLevelCoroutine());
        float trapsCadency = Random.Range(3f, 5f);
        // Example: with cadency 4, the first trap falls in [1, 9.5), the second 4 seconds later
        // and the third 8 seconds later.
        float firstTrapTime = Random.Range(1f, 13.5f - trapsCadency);
        float secondTrapTime = firstTrapTime + trapsCadency;
        float thirdTrapTime = secondTrapTime + trapsCadency;
        StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1));
        StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1));
        // The third wave is kept only if it lands before the third part begins. A first time of 3
        // gives 11 and is kept; a first time of 6 gives 14 and is dropped.
        if (thirdTrapTime < 13.5f)
        {
            StartCoroutine(SetTrapsCoroutine(thirdTrapTime - 1));
        }
    }

    IEnumerator ThirdPartOfLevelCoroutine()
    {
        yield return thirdPartStartLevelDelay;
        // After 9.5 seconds, the wall goes 7.5 units past the player's x at that moment.
        StartCoroutine(SpawnEndLevelWallCoroutine());
        currentLevelPart = 2;
        float trapsCadency = Random.Range(2f, 4f);
        float firstTrapTime = Random.Range(1f, 7.5f - trapsCadency);
        float secondTrapTime = firstTrapTime + trapsCadency;
        StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1));
        // Example: a first time of 2 with cadency 3 gives 5, which is below 6.55, so the second
        // wave runs.
        if (secondTrapTime < 6.55f)
        {
            StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1));
        }
    }

    IEnumerator SpawnEndLevelWallCoroutine()
    {
        yield return endLevelDelay;
        SpawnLevelEndWall(poeController.transform.position.x + 7.5f);
    }

    IEnumerator SetTrapsCoroutine(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // One roll drives the animation, the sound and the speed inversion, so all three agree.
        bool secondSkillOn = GetSecondSkillProbability();
        ActivateBossEffects(secondSkillOn);
        StartCoroutine(SpawnTrapsCoroutine(GetNumberOfItems(), GetRepeatTrapsProbability(), secondSkillOn));
        StartCoroutine(StopBossEffectsCoroutine());
    }

    void ActivateBossEffects(bool secondSkillOn)
    {
        bossAnimator.SetBool(GetSkillAnimationName(secondSkillOn), true);
        SoundManager.Instance.PlayFxSound(GetSkillSound(secondSkillOn));
        screenRedEffect.SetActive(true);

    }

    IEnumerator SpawnTrapsCoroutine(int numberOfItems, bool repeatTrapsOn, bool secondSkillOn)
    {
        yield return spawnAfterEffectsDelay;
        // 0 picks the top lane and 1 the bottom; the same value chooses both the position and the
        // prefab.
        int randomPosition = Random.Range(0, 2);
        // Indexed by count minus one, so counts must be at least 1 and trapsSounds needs an entry
        // for every possible count.
        PlaySoundForNumberOfItems(numberOfItems);
        PositionateTrapsToSpawn(numberOfItems, randomPosition);
        if (repeatTrapsOn)
        {
            PositionateTrapsToRepeat(numberOfItems, randomPosition);
        }
        if(secondSkillOn)
        {
            ActivateSecondSkill();
        }
    }

    void PositionateTrapsToSpawn(int numberOfItems, int randomPosition)
    {
        for (int i = 0; i < numberOfItems; i++)
        {
            Vector3 positionToSpawn = GetPositionToSpawn(randomPosition);
            // Example: with distance 5 and 3 items, the x offsets are 0, 5 and 10.
            positionToSpawn.x += distanceToSpwanNextBossSkill * i;
            PoolManager.Instance.GetObjectFromPool(GetTrapPrefab(randomPosition), positionToSpawn);
        }
    }

    void PositionateTrapsToRepeat(int numberOfItems, int randomPosition)
    {
        // The repeat row always uses the lane opposite the first row.
        if (randomPosition == 0)
        {
            randomPosition = 1;
        }
        else
        {
            randomPosition = 0;
        }
        for (int i = 0; i < numberOfItems; i++)
        {
            Vector3 positionToSpawn = GetPositionToSpawn(randomPosition);
            // Continues where the first row ends. With distance 5 and 3 items, the offsets are 15,
            // 20 and 25, each spawned 0.5 seconds later.
            positionToSpawn.x += (distanceToSpwanNextBossSkill * i) + (distanceToSpwanNextBossSkill * numberOfItems);
            StartCoroutine(GetItemFromPoolCoroutine(GetTrapPrefab(randomPosition), positionToSpawn));
        }
    }

    IEnumerator GetItemFromPoolCoroutine(GameObject prefab, Vector3 position)
    {
        yield return spawnRepeatTrapDelay;
        PoolManager.Instance.GetObjectFromPool(prefab, position);
    }
    IEnumerator StopBossEffectsCoroutine()
    {
        // Counted before waiting so overlapping waves keep effects on. Example: wave A at 0 and B
        // at 1; A's stop at 2.5 leaves 1, and B's at 3.5 reaches 0 and clears.
        activeWaves++;
        yield return stopBossEffectDelay;
        if (--activeWaves > 0)
            yield break;
        // Both flags are cleared, since either skill may have set one.
        bossAnimator.SetBool(firstSkillAnimationName, false);
        bossAnimator.SetBool(secondSkillAnimationName, false);
        screenRedEffect.SetActive(false);
    }

    void ActivateSecondSkill()
    {
        poeController.ActivateInvertedSpeed();
    }

    void PlaySoundForNumberOfItems(int items)
    {
        SoundManager.Instance.PlayFxSound(trapsSounds[items - 1]);
    }

    Sound GetSkillSound(bool secondSkillOn)
    {
        if (secondSkillOn)
        {
            return secondSkillSound;
        }
        return firstSkillSound;
    }

    string GetSkillAnimationName(bool secondSkillOn)
    {
        if (secondSkillOn)
        {
            return secondSkillAnimationName;
        }
        return firstSkillAnimationName;
    }

    bool GetRepeatTrapsProbability()
    {
        return GetEventProbability(repeatProbabilityByPartOfLevel[currentLevelPart]);
    }

    bool GetSecondSkillProbability()
    {
        return GetEventProbability(secondSkillProbabilityByPartOfLevel[currentLevelPart]);
    }

    bool GetEventProbability(int probability)
    {
        int randomValue = Random.Range(0, 100);
        // Example: probability 30 is true for rolls 0 to 29, which is 30 of 100 outcomes.
        if (probability > randomValue)
        {
            return true;
        }
        return false;
    }

    int GetNumberOfItems()
    {
        // Example: min 1 and max 3 call Range(1, 4), which yields 1, 2 or 3.
        return Random.Range(trapsByPartOfLevel[currentLevelPart].minValue, trapsByPartOfLevel[currentLevelPart].maxValue + 1);
    }

    Vector3 GetPositionToSpawn(int randomPosition)
    {
        if (randomPosition == 0)
        {
            return mainSkillTopPosition.position;
        }
        return mainSkillBottomPosition.position;
    }
    GameObject GetTrapPrefab(int randomPosition)
    {
        if (randomPosition == 0)
        {
            return mainSkillPrefabTop;
        }
        return mainSkillPrefabBottom;
    }

    void SpawnLevelEndWall(float horizontalPositionToSpawn)
    {
        // Only x follows the player; y and z are fixed at 0.
        PoolManager.Instance.GetObjectFromPool(ItemsPoolManagerForBosses.Instance.levelEndWallPrefab,
            new Vector3(horizontalPositionToSpawn, 0, 0));
    }



}
