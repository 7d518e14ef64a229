/*
 * Runs a timed boss level in three chained parts, each scheduling trap waves at random times. A
 * wave turns on the boss animation, a phase-dependent sound and a red screen effect. 1.25s later
 * it lines up pooled traps along the top or bottom row. Depending on a per-part percentage, the
 * wave also repeats on the other row one second later, continuing further along x.
 * currentLevelPart, set as each part starts, selects the trap count, repeat chance and effect
 * sound. A shared counter keeps effects on until the last overlapping wave ends, and an end wall
 * spawns 9.5s into the third part.
 */
using System.Collections;
using UnityEngine;

public class OrangutanController : MonoBehaviour
{
	public Animator bossAnimator;

	public GameObject mainSkillPrefabTop;
	public GameObject mainSkillPrefabBottom;

	public Transform mainSkillTopPosition;
	public Transform mainSkillBottomPosition;

	public GameObject screenRedEffect;

	public Sound startSound;
	public Sound soundStandardAnimation;
	public Sound phase1Sound;
	public Sound phase2Sound;
	public Sound phase3Sound;
	public Sound[] trapsSounds;

	private PoeController poeController;
	private WaitForSeconds startLevelDelay;
	private WaitForSeconds stopBossEffectDelay;
	private WaitForSeconds spawnRepeatTrapDelay;
	private WaitForSeconds spawnAfterEffectsDelay;
	private WaitForSeconds secondPartStartDelay;
	private WaitForSeconds thirdPartStartLevelDelay;
	private WaitForSeconds endLevelDelay;

	private const string firstSkillAnimationName = "PrimarySkill";

	[System.Serializable]
	public struct MinMaxValues
	{
		public int minValue;
		public int maxValue;
	}

	/// <summary>
	/// Per-part trap-count range with inclusive bounds; counts also index trapsSounds, so they must
	/// stay within its length.
	/// </summary>
	public MinMaxValues[] trapsByPartOfLevel = new MinMaxValues[3];
	[Range(0, 100)]
	public int[] repeatProbabilityByPartOfLevel = new int[3];
	/// <summary>
	/// Spacing along x between consecutive traps in a row; the repeated row continues after the
	/// first row's last slot.
	/// </summary>
	public float distanceToSpwanNextBossSkill = 2.75f;
	private int currentLevelPart;
	// Waves whose effects are still on; only the last of them to end switches them off.
	private int activeWaves;

	private void Awake()
	{
		poeController = FindObjectOfType<PoeController>();
	}

	private void Start()
	{
		CheckForPlayer();
		CreatePoolForSkills();
		DefineDelays();

		// Without a player the level's timeline does not start.
		if (enabled)
			StartCoroutine(StarLevelCoroutine());

		SoundManager.Instance.PlayFxSound(startSound);
	}

	private void CheckForPlayer()
	{
		if (poeController == null)
		{
			enabled = false;
		}
	}

	private void CreatePoolForSkills()
	{
		PoolManager.Instance.CreatePool(mainSkillPrefabTop, 6);
		PoolManager.Instance.CreatePool(mainSkillPrefabBottom, 6);
	}

	private void DefineDelays()
	{
		startLevelDelay = new WaitForSeconds(2f);
		stopBossEffectDelay = new WaitForSeconds(2.45f);
		spawnAfterEffectsDelay = new WaitForSeconds(1.25f);
		spawnRepeatTrapDelay = new WaitForSeconds(1f);
		// The second part begins 9s after the first, and the third 13.5s after the second.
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

	private void FirstPartOfLevel()
	{
		currentLevelPart = 0;

		// Gap 4–7s with the first wave in 2..(9−gap), so both waves stay within 9s; at gap 7 they
		// fall at 2 and 9. Gap 5, first 3 gives 3 and 8.
		float trapsCadency = Random.Range(4f, 7f);
		float firstTrapTime = Random.Range(2f, 9f - trapsCadency);
		float secondTrapTime = firstTrapTime + trapsCadency;

		// Each wave starts one second before its nominal time.
		StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1f));
		StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1f));

		StartCoroutine(SecondPartOfLevelCoroutine());
	}

	IEnumerator SecondPartOfLevelCoroutine()
	{
		yield return secondPartStartDelay;

		currentLevelPart = 1;

		// Started before the waves so the third part begins 13.5s after this one.
		StartCoroutine(ThirdPartOfLevelCoroutine());

		float trapsCadency = Random.Range(3f, 5f);
		float firstTrapTime = Random.Range(1f, 13.5f - trapsCadency);
		float secondTrapTime = firstTrapTime + trapsCadency;
		float thirdTrapTime = secondTrapTime + trapsCadency;

		StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1f));
		StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1f));

		// A third wave is kept only before 13.5s; gap 3, first 6 gives 6, 9 and 12, all kept.
		if (thirdTrapTime < 13.5f)
		{
			StartCoroutine(SetTrapsCoroutine(thirdTrapTime - 1f));
		}
	}

	IEnumerator ThirdPartOfLevelCoroutine()
	{
		yield return thirdPartStartLevelDelay;

		StartCoroutine(SpawnEndLevelWallCoroutine());

		currentLevelPart = 2;

		float trapsCadency = Random.Range(2f, 4f);
		float firstTrapTime = Random.Range(1f, 7.5f - trapsCadency);
		float secondTrapTime = firstTrapTime + trapsCadency;

		StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1f));
		// The second wave is kept only below 6.55s; gap 2, first 3 gives 3 and 5, both fire.
		if (secondTrapTime < 6.55f)
		{
			StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1f));
		}
	}

	IEnumerator SpawnEndLevelWallCoroutine()
	{
		yield return endLevelDelay;

		// The wall goes 7.5 units ahead of the player's current x.
		SpawnLevelEndWall(poeController.transform.position.x + 7.5f);
	}

	IEnumerator SetTrapsCoroutine(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		ActivateBossEffects();

		// Count and repeat decision are drawn now, from the part that is current when the wave
		// fires.
		StartCoroutine(SpawnTrapsCoroutine(GetNumberOfItems(), GetRepeatTrapsProbability()));

		StartCoroutine(StopBossEffectsCoroutine());
	}

	private void ActivateBossEffects()
	{
		bossAnimator.SetBool(firstSkillAnimationName, true);

		SoundManager.Instance.PlayFxSound(GetSkillSound());

		screenRedEffect.SetActive(true);
	}

	IEnumerator SpawnTrapsCoroutine(int numberOfItems, bool repeatTrapsOn)
	{
		yield return spawnAfterEffectsDelay;

		// 0 picks the top row and prefab, 1 the bottom; integer Random.Range never returns 2 here.
		int randomPosition = Random.Range(0, 2);

		PlaySoundForNumberOfItems(numberOfItems);
		PositionateTrapsToSpawn(numberOfItems, randomPosition);

		if (repeatTrapsOn)
		{
			PositionateTrapsToRepeat(numberOfItems, randomPosition);
			StartCoroutine(PlaySoundForRepeatTrapsCoroutine(numberOfItems));
		}
	}

	private void PositionateTrapsToSpawn(int numberOfItems, int randomPosition)
	{
		for (int i = 0; i < numberOfItems; i++)
		{
			Vector3 positionToSpawn = GetPositionToSpawn(randomPosition);
			// Traps line up from the row's anchor: 3 items at spacing 2.75 get x offsets 0, 2.75
			// and 5.5.
			positionToSpawn.x += distanceToSpwanNextBossSkill * i;
			PoolManager.Instance.GetObjectFromPool(GetTrapPrefab(randomPosition), positionToSpawn);
		}
	}

	private void PositionateTrapsToRepeat(int numberOfItems, int randomPosition)
	{
		// The repeat uses the opposite row.
		randomPosition = randomPosition == 0 ? 1 : 0;

		for (int i = 0; i < numberOfItems; i++)
		{
			Vector3 positionToSpawn = GetPositionToSpawn(randomPosition);
			// Offsets continue past the first row: 3 items at 2.75 give 8.25, 11 and 13.75.
			positionToSpawn.x += distanceToSpwanNextBossSkill * i + distanceToSpwanNextBossSkill * numberOfItems;
			// Each trap gets its own coroutine, all waiting the same 1s, so the repeated row
			// appears at once, together with its sound.
			StartCoroutine(GetItemFromPoolCoroutine(GetTrapPrefab(randomPosition), positionToSpawn, numberOfItems));
		}
	}

	IEnumerator GetItemFromPoolCoroutine(GameObject prefab, Vector3 position, int numberOfItems)
	{
		yield return spawnRepeatTrapDelay;

		PoolManager.Instance.GetObjectFromPool(prefab, position);
	}

	IEnumerator PlaySoundForRepeatTrapsCoroutine(int numberOfItems)
	{
		yield return spawnRepeatTrapDelay;

		PlaySoundForNumberOfItems(numberOfItems);
	}

	IEnumerator StopBossEffectsCoroutine()
	{
		activeWaves++;
		yield return stopBossEffectDelay;
		// With waves at 3s and 5s, the first's check at 5.45s finds the second still counted and
		// returns; the second's at 7.45s switches off.
		if (--activeWaves > 0)
			yield break;

		bossAnimator.SetBool(firstSkillAnimationName, false);

		screenRedEffect.SetActive(false);
	}

	private void ActivateSecondSkill()
	{
		poeController.ActivateInvertedSpeed();
	}

	private void PlaySoundForNumberOfItems(int items)
	{
		// Count n plays trapsSounds[n−1], so the array needs an entry for every count the ranges
		// can produce.
		SoundManager.Instance.PlayFxSound(trapsSounds[items - 1]);
	}

	private Sound GetSkillSound()
	{
		switch (currentLevelPart)
		{
			case 0:
				return phase1Sound;
			case 1:
				return phase2Sound;
			// Part 2, and any higher value, uses the third-phase sound.
			default:
				return phase3Sound;
		}
	}

	private string GetSkillAnimationName()
	{
		return firstSkillAnimationName;
	}

	private bool GetRepeatTrapsProbability()
	{
		return GetEventProbability(repeatProbabilityByPartOfLevel[currentLevelPart]);
	}

	private bool GetEventProbability(int probability)
	{
		// randNum is 0–99, so probability acts as a percentage: 30 gives true for 0–29.
		int randNum = Random.Range(0, 100);
		return probability > randNum;
	}

	private int GetNumberOfItems()
	{
		// The +1 makes maxValue inclusive, since integer Random.Range excludes its upper bound.
		return Random.Range(trapsByPartOfLevel[currentLevelPart].minValue, trapsByPartOfLevel[currentLevelPart].maxValue + 1);
	}

	private Vector3 GetPositionToSpawn(int randomPosition)
	{
		return randomPosition == 0 ? mainSkillTopPosition.position : mainSkillBottomPosition.position;
	}

	private GameObject GetTrapPrefab(int randomPosition)
	{
		return randomPosition == 0 ? mainSkillPrefabTop : mainSkillPrefabBottom;
	}

	private void SpawnLevelEndWall(float horizontalPositionToSpawn)
	{
		PoolManager.Instance.GetObjectFromPool(ItemsPoolManagerForBosses.Instance.levelEndWallPrefab, new Vector3(horizontalPositionToSpawn, 0, 0));
	}
}
