/*
 * Runs a boss level on a fixed timeline: after a 2-second opening it schedules trap waves in three
 * parts that start 9 and then 13.5 seconds apart. It also places the level-end wall ahead of the
 * player 9.5 seconds into the third part. Each wave rolls per-part probabilities, turns on the
 * boss animation, sound and red screen, and one second later pulls spike traps for one or two of
 * three lanes from pools, sometimes also inverting the player's speed. The coroutines share
 * currentLevelPart, which is read when a wave fires rather than when it is scheduled, and
 * activeWaves, which keeps the effects on while waves overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnnabelController : MonoBehaviour {

    [Header("Puas Prefab Configuration")]
    [Space(10)] public GameObject puasTopPrefab;
    public GameObject puasMiddlePrefab;
    public GameObject puasBottomPrefab;

    public Transform puasTopPosition;
    public Transform puasMiddlePosition;
    public Transform puasBottomPosition;

    public GameObject screenRedEffect;

    public GameObject puasTopScreenEfect;
    public GameObject puasMiddleScreenEfect;
    public GameObject puasBottomScreenEfect;
   

    public Sound startSound;
    public Sound soundStandardAnimation;
    public Sound firstSkillSound;
    public Sound secondSkillSound;

    public Animator bossAnimator;

    /// <summary>
    /// Found once in Awake; when no PoeController exists, the component disables itself in Start
    /// and the timeline never runs.
    /// </summary>
    PoeController poeController;

    /// <summary>
    /// Built once in DefineDelays so the fixed waits are reused instead of allocated each time;
    /// they stay null until Start runs.
    /// </summary>
    private WaitForSeconds startLevelDelay;
    private WaitForSeconds stopBossEffectDelay;
    private WaitForSeconds spawnAfterEffectsDelay;
    private WaitForSeconds secondPartStartDelay;
    private WaitForSeconds thirdPartStartLevelDelay;
    private WaitForSeconds endLevelDelay;


    const string firstSkillAnimationName = "PrimarySkill";
    const string secondSkillAnimationName = "SecondarySkill";

    /// <summary>
    /// Index 0, 1 or 2 into both probability arrays, set by each part as it begins.
    /// </summary>
    private int currentLevelPart;
    // Waves whose effects are still on; only the last of them to end switches them off.
    private int activeWaves;

    /// <summary>
    /// Percent chance per level part, indexed by currentLevelPart, so each array needs at least
    /// three entries.
    /// </summary>
    [Range(0, 100)] public int[] repeatProbabilityByPartOfLevel = new int[3];
    [Range(0, 100)] public int[] secondSkillProbabilityByPartOfLevel = new int[3];

    private void Awake()
    {
        poeController = FindObjectOfType<PoeController>();
    }

    private void Start()
    {
        CheckForPlayer();
        // Six of each lane's trap prefab are pooled before any wave can ask for one.
        CreatePoolForSkills();
        DefineDelays();
        // Without a player the level's timeline does not start.
        if (enabled)
            StartCoroutine(StarLevelCoroutine());
        // The start sound plays even when the component has just been disabled for lack of a
        // player.
        SoundManager.Instance.PlayFxSound(startSound);
    }

    private void CheckForPlayer()
    {
        if (poeController == null)
        {
            this.enabled = false;
        }
    }

    private void CreatePoolForSkills()
    {
        PoolManager.Instance.CreatePool(puasTopPrefab ,6);
        PoolManager.Instance.CreatePool(puasMiddlePrefab, 6);
        PoolManager.Instance.CreatePool(puasBottomPrefab, 6);
    }

    private void DefineDelays()
    {
        startLevelDelay = new WaitForSeconds(2);
        stopBossEffectDelay = new WaitForSeconds(2.4f);
        spawnAfterEffectsDelay = new WaitForSeconds(1);
        secondPartStartDelay = new WaitForSeconds(9);
        thirdPartStartLevelDelay = new WaitForSeconds(13.5f);
        endLevelDelay = new WaitForSeconds(9.5f);
    }

    IEnumerator StarLevelCoroutine()
    {
        yield return startLevelDelay;

        SoundManager.Instance.PlayFxSound(soundStandardAnimation);

        FirstPartOfLevel();
    }

    private void FirstPartOfLevel()
    {
        currentLevelPart = 0;
        // The first part holds a single wave. With a cadency of 5 the first trap time falls
        // between 2 and 4 seconds; here the cadency only narrows that range.
        float trapsCadency = UnityEngine.Random.Range(4f, 7f);
        float firstTrapTime = UnityEngine.Random.Range(2, 9 - trapsCadency);
        // Waves start one second early because SpawnTrapsCoroutine shows the warning for
        // spawnAfterEffectsDelay before the traps appear, so the traps land at the chosen time.
        StartCoroutine(SetTrapsCoroutine(firstTrapTime- 1));
        StartCoroutine(SecondPartOfLevelCoroutine());
    }

    IEnumerator SecondPartOfLevelCoroutine()
    {
        yield return secondPartStartDelay;

        currentLevelPart = 1;

        // Started first so the third part begins 13.5 seconds after this one, the window the waves
        // below are fitted into.
        StartCoroutine(ThirdPartOfLevelCoroutine());

        float trapsCadency = UnityEngine.Random.Range(3f, 5f);
        // Waves are spaced by the cadency and must fit the 13.5-second part. Example: cadency 4
        // and first time 2 give 6 and 10, so all three run; a first time of 6 gives a third time
        // of 14, which is dropped.
        float firstTrapTime = UnityEngine.Random.Range(1, 13.5f - trapsCadency);
        float secondTrapTime = firstTrapTime + trapsCadency;
        float thirdTrapTime = secondTrapTime + trapsCadency;
        StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1));
        StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1));
        if (thirdTrapTime < 13.5f)
        {
            StartCoroutine(SetTrapsCoroutine(thirdTrapTime - 1));
        }
    }

    IEnumerator ThirdPartOfLevelCoroutine()
    {
        yield return thirdPartStartLevelDelay;

        // The wall appears 9.5 seconds into this part, 7.5 units ahead of wherever the player is
        // at that moment.
        StartCoroutine(SpawnEndLevelWallCoroutine());

        currentLevelPart = 2;

        float trapsCadency = UnityEngine.Random.Range(2f, 4f);
        // Example: cadency 3 allows a first time between 1 and 4.5; a first time of 3 puts the
        // second at 6, under the 6.55 cutoff, so both waves run.
        float firstTrapTime = UnityEngine.Random.Range(1, 7.5f - trapsCadency);
        float secondTrapTime = firstTrapTime + trapsCadency;

        StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1));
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
        // A new WaitForSeconds is made here because the wait differs per wave.
        yield return new WaitForSeconds(waitTime);

        // Both rolls use currentLevelPart as it stands when the wave fires.
        bool secondSkillOn = GetSecondSkillProbability();

        ActivateBossEffects(secondSkillOn);

        StartCoroutine(SpawnTrapsCoroutine(GetRepeatTrapsProbability(), secondSkillOn));
        // Started in the same frame as the spawn, so the effects end 2.4 seconds after they begin,
        // 1.4 seconds after the traps appear.
        StartCoroutine(StopBossEffectsCoroutine());
    }

    private void ActivateBossEffects(bool secondSkillOn)
    {
        bossAnimator.SetBool(GetSkillAnimationName(secondSkillOn), true);
        SoundManager.Instance.PlayFxSound(GetSkillSound(secondSkillOn));
        screenRedEffect.SetActive(true);
    }

    private void ShowPuasEffect(int randomPosition)
    {
        GetPuasEffectPrefab(randomPosition).SetActive(true);
    }

    IEnumerator SpawnTrapsCoroutine(bool repeatTrapsOn, bool secondSkillOn)
    {
        // Range with int arguments excludes the upper bound, giving lane 0, 1 or 2.
        int randomPosition = UnityEngine.Random.Range(0, 3);

        int randomPositionToRepeat = GetRandomPositionToRepeat(randomPosition);

        // In part 0 the warnings and the main lane's trap are skipped, so a trap appears there
        // only when the repeat roll succeeds, with no warning.
        if (currentLevelPart != 0)
        {
            ShowPuasEffect(randomPosition);
        }
        if (repeatTrapsOn && currentLevelPart != 0)
        {
            ShowPuasEffect(randomPositionToRepeat);
        }

        yield return spawnAfterEffectsDelay;

        if (currentLevelPart != 0)
        {
            PositionateTrapsToSpawn(randomPosition);
        }
        if (repeatTrapsOn)
        {
            PositionateTrapsToRepeat(randomPositionToRepeat);
        }

        // The speed inversion starts together with the traps, one second after the wave's effects.
        if (secondSkillOn)
        {
            ActivateSecondSkill();
        }
    }

    private void PositionateTrapsToSpawn(int randomPosition)
    {
        Vector3 positionToSpawn = GetPositionToSpawn(randomPosition);

        PoolManager.Instance.GetObjectFromPool(GetTrapPrefab(randomPosition), positionToSpawn);
    }

    private void PositionateTrapsToRepeat(int randomPositionToRepeat)
    {
        Vector3 positionToSpawn = GetPositionToSpawn(randomPositionToRepeat);

        PoolManager.Instance.GetObjectFromPool(GetTrapPrefab(randomPositionToRepeat), positionToSpawn);
    }

    IEnumerator StopBossEffectsCoroutine()
    {
        // Counted before the wait so that any overlapping wave keeps the count above zero; both
        // skill flags are cleared together because any of the waves may have set either one.
        activeWaves++;
        yield return stopBossEffectDelay;
        if (--activeWaves > 0)
            yield break;
        bossAnimator.SetBool(firstSkillAnimationName, false);
        bossAnimator.SetBool(secondSkillAnimationName, false);
        screenRedEffect.SetActive(false);
    }

    //Second Skill
    private void ActivateSecondSkill()
    {
        poeController.ActivateInvertedSpeed();
    }

    private Sound GetSkillSound(bool secondSkillOn)
    {
        if (secondSkillOn)
        {
            return secondSkillSound;
        }
        return firstSkillSound;
    }

    private string GetSkillAnimationName(bool secondSkillOn)
    {
        if (secondSkillOn)
        {
            return secondSkillAnimationName;
        }
        return firstSkillAnimationName;
    }

    private bool GetRepeatTrapsProbability()
    {
        return GetEventProbability(repeatProbabilityByPartOfLevel[currentLevelPart]);
    }

    private bool GetSecondSkillProbability()
    {
        return GetEventProbability(secondSkillProbabilityByPartOfLevel[currentLevelPart]);
    }

    /// <summary>
    /// Range(0, 100) yields 0 to 99, so a probability of 30 succeeds on the 30 rolls 0 to 29; 0
    /// never succeeds and 100 always does.
    /// </summary>
    private bool GetEventProbability(int probability)
    {
        int randomProbability = UnityEngine.Random.Range(0, 100);
            if (probability > randomProbability)
            {
                return true;
            }
            return false;
    }

    // 0 == Puas de arriba || 1 == Puas del medio || 2 == Puas de abajo.
    private Vector3 GetPositionToSpawn(int randomPosition)
    {
        // Any value other than 0 or 1 falls to the bottom lane, the same mapping GetTrapPrefab and
        // GetPuasEffectPrefab use, so position, prefab and warning stay matched.
        if (randomPosition == 0)
        {
            return puasTopPosition.position;
        }
        else if (randomPosition == 1)
        {
            return puasMiddlePosition.position;
        }
        else
        {
            return puasBottomPosition.position;
        }
    }

    private GameObject GetTrapPrefab(int randomPosition)
    {
   
        if (randomPosition == 0)
        {
            return puasTopPrefab;
        }
        else if (randomPosition == 1)
        {
            return puasMiddlePrefab;
        }
        else
        {
            return puasBottomPrefab;
        }
    }

    private GameObject GetPuasEffectPrefab(int randomPosition)
    {
        if (randomPosition == 0)
        {
            return puasTopScreenEfect;
        }
        else if (randomPosition == 1)
        {
            return puasMiddleScreenEfect;
        }
        else
        {
            return puasBottomScreenEfect;
        }
    }

    /// <summary>
    /// Always returns a lane other than the one given: 0 yields 1 or 2, 1 yields 0 or 2, and 2
    /// yields 0 or 1, each with even odds.
    /// </summary>
    private int GetRandomPositionToRepeat(int randomPosition)
    {
        if (randomPosition == 0)
        {
            return UnityEngine.Random.Range(1, 3);
        }
        else if (randomPosition == 1)
        {
            int randomPositionToRepeat = UnityEngine.Random.Range(0, 2);
            if (randomPositionToRepeat == 0)
            {
                return 0;
            }
            else
            {
                return 2;
            }
        }
        else
        {
            return UnityEngine.Random.Range(0, 2);
        }
    }

    // End
    private void SpawnLevelEndWall(float horizontalPositionToSpawn)
    {
        // The wall is placed at height and depth 0, using the prefab held by the boss-level item
        // pool.
        PoolManager.Instance.GetObjectFromPool(ItemsPoolManagerForBosses.Instance.levelEndWallPrefab, new Vector3(horizontalPositionToSpawn, 0, 0));
    }
}
