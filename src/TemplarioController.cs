/*
 * Runs a timed boss fight in three parts. In each part the boss fires trap waves into one of three
 * lanes (top, middle, bottom), sometimes into a second lane, and sometimes with a ray. Part 0
 * starts two seconds after Start, part 1 nine seconds later, and part 2 another 13.5 seconds
 * later. Nine and a half seconds after part 2 starts, an end wall is placed ahead of the player.
 * Each wave rolls its odds from per-part arrays indexed by currentLevelPart. Waves can overlap, so
 * a shared counter makes sure only the last wave to finish turns the boss animation and red screen
 * off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TemplarioController : MonoBehaviour
{
    #region Public Fields

    /// <summary>
    /// Lane index 0 uses the top prefab and position, 1 the middle, and any other value the bottom.
    /// </summary>
    public GameObject puasTopPrefab;
    public GameObject puasMiddlePrefab;
    public GameObject puasBottomPrefab;
    public Transform puasTopPosition;
    public Transform puasMiddlePosition;
    public Transform puasBottomPosition;

    /// <summary>
    /// The red screen is turned off by StopBossEffectsCoroutine. The three lane effects are only
    /// switched on here, as warnings before a trap appears.
    /// </summary>
    public GameObject screenRedEffect;
    public GameObject puasTopScreenEfect;
    public GameObject puasMiddleScreenEfect;
    public GameObject puasBottomScreenEfect;

    public Sound startSound;
    public Sound soundStandardAnimation;
    public Sound firstSkillSound;
    public Sound secondSkillSound;

    /// <summary>
    /// Enabled 1.45 seconds into a second-skill wave and disabled 1.25 seconds after that.
    /// </summary>
    public GameObject rayoCollider;
    public Animator bossAnimator;

    /// <summary>
    /// Indexed by currentLevelPart (0 to 2), so each array needs three entries. Values are
    /// percentages compared against a roll of 0 to 99.
    /// </summary>
    [Range(0, 100)]
    public int[] repeatProbabilityByPartOfLevel = new int[3];

    [Range(0, 100)]
    public int[] secondSkillProbabilityByPartOfLevel = new int[3];

    #endregion

    #region Private Fields

    private PoeController poeController = null;
    /// <summary>
    /// Cached waits created in DefineDelays; they must exist before any coroutine yields them.
    /// </summary>
    private WaitForSeconds startLevelDelay;
    private WaitForSeconds stopBossEffectDelay;
    private WaitForSeconds spawnAfterEffectsDelay;
    private WaitForSeconds rayoActivateDelay;
    private WaitForSeconds rayoDeactivateDelay;
    private WaitForSeconds secondPartStartDelay;
    private WaitForSeconds thirdPartStartLevelDelay;
    private WaitForSeconds endLevelDelay;
    
    private const string firstSkillAnimationName = "PrimarySkill";
    private const string secondSkillAnimationName = "SecondarySkill";

    /// <summary>
    /// Set to 0, 1 or 2 when each part begins. A wave reads it when it fires, not when it was
    /// scheduled.
    /// </summary>
    private int currentLevelPart = 0;
    // Waves whose effects are still on; only the last of them to end switches them off.
    private int activeWaves;

    #endregion

    #region Monobehaviours

	private void Awake()
	{
        poeController = FindObjectOfType<PoeController>();
	}

	void Start()
    {
        // Runs before the pools and coroutines start; disabling the component keeps the coroutines
        // from starting.
        CheckForPlayer();
        CreatePoolForSkills();
        DefineDelays();
        if (enabled)
            StartCoroutine(StarLevelCoroutine());
        // Plays even when CheckForPlayer disabled the component.
        SoundManager.Instance.PlayFxSound(startSound);
    }

    #endregion

    #region Initialization

    private void CheckForPlayer()
    {
        if (poeController == null)
        {
            this.enabled = false;
        }
    }

    private void CreatePoolForSkills()
    {
        // Six instances for each lane's trap prefab.
        PoolManager.Instance.CreatePool(puasTopPrefab, 6);
        PoolManager.Instance.CreatePool(puasMiddlePrefab, 6);
        PoolManager.Instance.CreatePool(puasBottomPrefab, 6);
    }

    private void DefineDelays()
    {
        startLevelDelay = new WaitForSeconds(2.0f);
        stopBossEffectDelay = new WaitForSeconds(2.55f);
        spawnAfterEffectsDelay = new WaitForSeconds(2.25f);
        rayoActivateDelay = new WaitForSeconds(1.45f);
        rayoDeactivateDelay = new WaitForSeconds(1.25f);
        secondPartStartDelay = new WaitForSeconds(9.0f);
        thirdPartStartLevelDelay = new WaitForSeconds(13.5f);
        endLevelDelay = new WaitForSeconds(9.5f);
    }

    #endregion

    #region Level Methods

    /// <summary>
    /// Two seconds after Start, plays the standard boss sound and begins part 0.
    /// </summary>
    private IEnumerator StarLevelCoroutine()
    {
        yield return startLevelDelay;

        SoundManager.Instance.PlayFxSound(soundStandardAnimation);
        FirstPartOfLevel();
    }

    // 9 sec
    private void FirstPartOfLevel()
    {
        currentLevelPart = 0;

        // Example: firstTrap 4.2 gives an upper bound of 4.8 for secondTrap, so the second wave
        // falls between 4.5 and 4.8 seconds into the part.
        float firstTrap = UnityEngine.Random.Range(4.0f, 7.0f);
        var rangeToCompleteLevelPart = 9.0f - firstTrap;
        var secondTrap = UnityEngine.Random.Range(4.5f, rangeToCompleteLevelPart);

        // Each wave is timed from now on its own coroutine, so waves may fire close together. One
        // second is taken off each scheduled time.
        StartCoroutine(SetTrapsCoroutine(firstTrap - 1.0f));
        StartCoroutine(SetTrapsCoroutine(secondTrap - 1.0f));
        StartCoroutine(SecondPartOfLevelCoroutine());
    }

    /// <summary>
    /// Part 1 begins nine seconds after part 0 and at once schedules part 2, so part timing does
    /// not depend on when waves end.
    /// </summary>
    private IEnumerator SecondPartOfLevelCoroutine()
    {
        yield return secondPartStartDelay;

        currentLevelPart = 1;
        StartCoroutine(ThirdPartOfLevelCoroutine());

        float trapsCadency = UnityEngine.Random.Range(3.0f, 5.0f);
        // Example: cadency 4 and first time 2 give waves at 2, 6 and 10; 10 is below 13.5, so all
        // three fire, at waits of 1, 5 and 9 seconds.
        float firstTrapTime = UnityEngine.Random.Range(1.0f, 13.5f - trapsCadency);
        float secondTrapTime = firstTrapTime + trapsCadency;
        float thirdTrapTime = secondTrapTime + trapsCadency;

        StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1.0f));
        StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1.0f));

        if (thirdTrapTime < 13.5f)
        {
            StartCoroutine(SetTrapsCoroutine(thirdTrapTime - 1.0f));
        }
    }

    private IEnumerator ThirdPartOfLevelCoroutine()
    {
        yield return thirdPartStartLevelDelay;

        StartCoroutine(SpawnEndLevelWallCoroutine());

        currentLevelPart = 2;

        float trapsCadency = UnityEngine.Random.Range(2.0f, 4.0f);
        // Example: cadency 3 and first time 3 give a second time of 6, which is below 6.55, so two
        // waves fire; a first time of 4 would give 7 and skip the second wave.
        float firstTrapTime = UnityEngine.Random.Range(1.0f, (7.5f - trapsCadency));
        float secondTrapTime = firstTrapTime + trapsCadency;

        StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1.0f));

        if(secondTrapTime < 6.55f)
        {
            StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1.0f));
        }
    }

    /// <summary>
    /// The wall goes 7.5 units ahead of the player's X at the moment the 9.5-second wait ends.
    /// </summary>
    private IEnumerator SpawnEndLevelWallCoroutine()
    {
        yield return endLevelDelay;

        SpawnLevelEndWall(poeController.transform.position.x + 7.5f);
    }

    /// <summary>
    /// Fires one wave.
    /// </summary>
    private IEnumerator SetTrapsCoroutine(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // The second-skill roll is made once and passed on, so the animation, the sound and the
        // ray all match for the same wave.
        var secondSkillOn = GetSecondSkillProbability();
        ActivateBossEffects(secondSkillOn);
        StartCoroutine(SpawnTrapsCoroutine(GetRepeatTrapsProbability(), secondSkillOn));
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

    /// <summary>
    /// Shows the lane warning (and a second lane's warning when repeat is on). It then waits 1.45
    /// seconds with the ray or 2.25 seconds without it, and spawns the traps.
    /// </summary>
    private IEnumerator SpawnTrapsCoroutine(bool repeatTrapsOn, bool secondSkillOn)
    {
        // The integer Range excludes 3, giving lane 0, 1 or 2. The repeat lane is always drawn,
        // even when it goes unused.
        int randomPosition = UnityEngine.Random.Range(0, 3);
        int randomPositionToRepeat = GetRandomPositionToRepeat(randomPosition);

        if (repeatTrapsOn)
        {
            ShowPuasEffect(randomPositionToRepeat);
        }

        ShowPuasEffect(randomPosition);

        if (secondSkillOn)
        {
            StartCoroutine(ActivateRayEffectCoroutine(randomPosition));
            // Same 1.45-second wait as the ray coroutine, so the trap appears when the ray
            // collider turns on.
            yield return rayoActivateDelay;
        }
        else
        {
            yield return spawnAfterEffectsDelay;
        }

        PositionateTrapsToSpawn(randomPosition);

        if (repeatTrapsOn)
        {
            PositionateTrapsToRepeat(randomPositionToRepeat);
        }
    }

    private void PositionateTrapsToSpawn(int randomPosition)
    {
        var positionToSpawn = GetPositionToSpawn(randomPosition);

        PoolManager.Instance.GetObjectFromPool(GetTrapPrefab(randomPosition), positionToSpawn);
    }

    private void PositionateTrapsToRepeat(int randomPositionToRepeat)
    {
        var positionToSpawn = GetPositionToSpawn(randomPositionToRepeat);

        PoolManager.Instance.GetObjectFromPool(GetTrapPrefab(randomPositionToRepeat), positionToSpawn);
    }

    /// <summary>
    /// Each wave adds to activeWaves and takes one away 2.55 seconds later. Only when the count
    /// reaches zero are both skill flags and the red screen turned off, so an earlier wave cannot
    /// cut off a later one's effects.
    /// </summary>
    private IEnumerator StopBossEffectsCoroutine()
    {
        activeWaves++;
        yield return stopBossEffectDelay;
        if (--activeWaves > 0)
            yield break;

        bossAnimator.SetBool(firstSkillAnimationName, false);
        bossAnimator.SetBool(secondSkillAnimationName, false);
        screenRedEffect.SetActive(false);
    }

    /// <summary>
    /// The lane argument is not used; the same ray collider serves every lane.
    /// </summary>
    private IEnumerator ActivateRayEffectCoroutine(int randomPositionForPuas)
    {
        yield return rayoActivateDelay;
        rayoCollider.SetActive(true);
        StartCoroutine(DeactivateRayCoroutine());
    }

    private IEnumerator DeactivateRayCoroutine()
    {
        yield return rayoDeactivateDelay;
        rayoCollider.SetActive(false);
    }

    #endregion

    #region Utility Methods

    Sound GetSkillSound(bool secondSkillOn)
    {
        if (secondSkillOn)
        {
            return secondSkillSound;
        }
        else
        {
            return firstSkillSound;
        }
    }

    string GetSkillAnimationName(bool secondSkillOn)
    {
        if (secondSkillOn)
        {
            return secondSkillAnimationName;
        }
        else
        {
            return firstSkillAnimationName;
        }
    }

    private bool GetRepeatTrapsProbability()
    {
        int probability = repeatProbabilityByPartOfLevel[currentLevelPart];
        return GetEventProbability(probability);
    }

    private bool GetSecondSkillProbability()
    {
        var probability = secondSkillProbabilityByPartOfLevel[currentLevelPart];
        return GetEventProbability(probability);
    }

    /// <summary>
    /// True when the percentage is above a roll of 0 to 99. A value of 0 is never true and 100 is
    /// always true.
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

    private Vector3 GetPositionToSpawn(int randomPosition)
    {
        if (randomPosition == 0)
        {
            return puasTopPosition.position;
        }
        else if(randomPosition == 1)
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
    /// Always returns a lane different from randomPosition: 0 gives 1 or 2, 1 gives 0 or 2, and any
    /// other value gives 0 or 1, each with even odds.
    /// </summary>
    private int GetRandomPositionToRepeat(int randomPosition)
    {
        if (randomPosition == 0)
        {
           return  UnityEngine.Random.Range(1, 3);
        }
        else if (randomPosition == 1)
        {
            var randomPositionToRepeat = UnityEngine.Random.Range(0, 2);
            if(randomPositionToRepeat == 0)
            {
                return 0;
            }
            return 2;
        }
        else
        {
            return UnityEngine.Random.Range(0, 2);
        }
    }

    /// <summary>
    /// This method sets the position where the final wall (to "kill" the boss) will appear
    /// </summary>
    /// <param name="horizontalPositionToSpawn"></param>
    private void SpawnLevelEndWall(float horizontalPositionToSpawn)
    {
        // Y and Z are fixed at 0; only the X from the caller varies.
        Vector3 positionToSpawn = new Vector3(horizontalPositionToSpawn, 0.0f, 0.0f);
        PoolManager.Instance.GetObjectFromPool(ItemsPoolManagerForBosses.Instance.levelEndWallPrefab, positionToSpawn);
    }

    #endregion
}
