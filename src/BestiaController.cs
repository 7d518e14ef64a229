/*
 * Runs a timed boss level in three chained parts. After a start delay, each part schedules one to
 * three trap waves at random times. Each wave turns on the boss animation, a scream and a red
 * screen effect, then two seconds later spawns pooled traps on distinct spots out of six. The
 * parts share currentLevelPart, which picks the trap-count range for waves fired afterwards. A
 * counter keeps the effects on until the last overlapping wave ends, and 9.5s into the third part
 * an end wall is spawned ahead of the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BestiaController : MonoBehaviour
{
	public GameObject manchasPrefab;

	public Transform manchasTopPosition;
	public Transform manchasTop2Position;
	public Transform manchasMiddlePosition;
	public Transform manchasMiddle2Position;
	public Transform manchasBottomPosition;
	public Transform manchasBottom2Position;

	public GameObject screenRedEffect;

	public Sound startSound;
	public Sound soundStandardAnimation;
	public Sound[] soundsScream = new Sound[2];
	public Sound[] manchasSounds = new Sound[3];

	public Animator bossAnimator;

	private PoeController poeController;
	private WaitForSeconds startLevelDelay;
	private WaitForSeconds stopBossEffectDelay;
	private WaitForSeconds spawnAfterEffectsDelay;
	private WaitForSeconds secondPartStartDelay;
	private WaitForSeconds thirdPartStartLevelDelay;
	private WaitForSeconds endLevelDelay;

	private const string firstSkillAnimationName = "PrimarySkill";
	private enum ManchasPosition
	{
		Middle,
		Top,
		Bottom,
		Top2,
		Bottom2,
		Middle2,
		None
	}

	[System.Serializable]
	public struct MinMaxValues
	{
		public int minValue;
		public int maxValue;
	}

	/// <summary>
	/// Trap-count range per level part, indexed by currentLevelPart (0–2); both bounds are
	/// inclusive.
	/// </summary>
	public MinMaxValues[] trapsByPartOfLevel = new MinMaxValues[3];
	private int currentLevelPart;
	// Waves whose effects are still on; only the last of them to end switches them off.
	private int activeWaves;
	/// <summary>
	/// Spot indices (0–5) not yet taken by the wave being placed; refilled at the start of every
	/// wave.
	/// </summary>
	private List<int> freePositionsToSpawn = new List<int>();

	private void Awake()
	{
		poeController = FindObjectOfType<PoeController>();
	}

	private void Start()
	{
		// CheckForPlayer runs first because it may disable the component, and the check below
		// reads that flag.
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
		PoolManager.Instance.CreatePool(manchasPrefab, 12);
	}

	private void DefineDelays()
	{
		startLevelDelay = new WaitForSeconds(2f);
		stopBossEffectDelay = new WaitForSeconds(2.1f);
		spawnAfterEffectsDelay = new WaitForSeconds(2f);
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

		// The gap between the two waves is 3–5s. The first wave falls in 2..(9−gap), so the second
		// stays within 9s. Example: gap 4, first 3 gives waves at 3 and 7.
		float trapsCadency = Random.Range(3f, 5f);
		float firstTrapTime = Random.Range(2f, 9f - trapsCadency);
		float secondTrapTime = firstTrapTime + trapsCadency;

		StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1f));
		StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1f));

		// The second part begins 9s after this one, which is also the latest time for this part's
		// waves.
		StartCoroutine(SecondPartOfLevelCoroutine());
	}

	IEnumerator SecondPartOfLevelCoroutine()
	{
		yield return secondPartStartDelay;

		currentLevelPart = 1;

		// Started before the waves so the third part begins 13.5s after this part starts.
		StartCoroutine(ThirdPartOfLevelCoroutine());

		float trapsCadency = Random.Range(3f, 5f);
		float firstTrapTime = Random.Range(1f, 13.5f - trapsCadency);
		float secondTrapTime = firstTrapTime + trapsCadency;
		float thirdTrapTime = secondTrapTime + trapsCadency;

		StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1f));
		StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1f));

		// The third wave is kept only before 13.5s, when the next part starts. Gap 4, first 2
		// gives 2, 6, 10, all kept; gap 5, first 8 gives 8, 13, 18, so the third is dropped.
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

		// Gap 2–4s with the first wave in 1..(7.5−gap); the second is kept only below 6.55s. Gap
		// 3, first 4 gives 4 and 7, so only one wave fires.
		float trapsCadency = Random.Range(2f, 4f);
		float firstTrapTime = Random.Range(1f, 7.5f - trapsCadency);
		float secondTrapTime = firstTrapTime + trapsCadency;

		StartCoroutine(SetTrapsCoroutine(firstTrapTime - 1f));
		if (secondTrapTime < 6.55f)
		{
			StartCoroutine(SetTrapsCoroutine(secondTrapTime - 1f));
		}
	}

	IEnumerator SpawnEndLevelWallCoroutine()
	{
		yield return endLevelDelay;

		// The wall goes 7.5 units ahead of the player's x at that moment, at y and z zero.
		SpawnLevelEndWall(poeController.transform.position.x + 7.5f);
	}

	IEnumerator SetTrapsCoroutine(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		ActivateBossEffects();

		// The trap count is drawn now, so it uses the level part that is current when the wave
		// fires.
		StartCoroutine(SpawnTrapsCoroutine(GetNumberOfItems()));

		// Traps appear 2s after the effects start; the effects end 2.1s after, unless another wave
		// is still counted.
		StartCoroutine(StopBossEffectsCoroutine());
	}

	private void ActivateBossEffects()
	{
		bossAnimator.SetBool(firstSkillAnimationName, true);

		SoundManager.Instance.PlayFxSound(GetSkillSound());

		screenRedEffect.SetActive(true);
	}

	IEnumerator SpawnTrapsCoroutine(int numberOfItems)
	{
		yield return spawnAfterEffectsDelay;

		PlaySoundForNumberOfItems(numberOfItems);
		PositionateTrapsToSpawn(numberOfItems);
	}

	private void PositionateTrapsToSpawn(int numberOfItems)
	{
		freePositionsToSpawn.Clear();

		// All six spots become free again for each wave.
		for (int i = 0; i < 6; i++)
		{
			freePositionsToSpawn.Add(i);
		}

		for (int i = 0; i < numberOfItems; i++)
		{
			// Each call removes the chosen spot, so up to six traps in a wave land on distinct
			// spots.
			Vector3 positionToSpawn = GetPositionToSpawn();
			PoolManager.Instance.GetObjectFromPool(manchasPrefab, positionToSpawn);
		}
	}

	IEnumerator StopBossEffectsCoroutine()
	{
		activeWaves++;
		yield return stopBossEffectDelay;
		// Waves firing at 3s and 4s: the first's check at 5.1s leaves the count at 1 and returns;
		// the second's at 6.1s reaches 0 and switches off.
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
		if (items <= 3)
		{
			// Counts 1–3 map to sounds 0–2 and larger counts reuse the last, so the count must be
			// at least one.
			SoundManager.Instance.PlayFxSound(manchasSounds[items - 1]);
		}
		else
		{
			SoundManager.Instance.PlayFxSound(manchasSounds[2]);
		}
	}

	private Sound GetSkillSound()
	{
		// Integer Random.Range excludes its upper bound, so this picks scream 0 or 1.
		int random = Random.Range(0, 2);
		return soundsScream[random];
	}

	private bool GetEventProbability(int probability)
	{
		// randNum is 0–99, so probability acts as a percentage: 0 never and 100 always returns
		// true.
		int randNum = Random.Range(0, 100);
		if (probability > randNum)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private int GetNumberOfItems()
	{
		// The +1 makes maxValue inclusive, since integer Random.Range excludes its upper bound:
		// min 1, max 3 yields 1, 2 or 3.
		return Random.Range(trapsByPartOfLevel[currentLevelPart].minValue, trapsByPartOfLevel[currentLevelPart].maxValue + 1);
	}

	private Vector3 GetPositionToSpawn()
	{
		// Once a wave has used all six spots the list is empty, index 0 is used and the remove
		// does nothing, so further traps share the top spot.
		int freePosition = freePositionsToSpawn.Count > 0 ? freePositionsToSpawn[Random.Range(0, freePositionsToSpawn.Count)] : 0;

		freePositionsToSpawn.Remove(freePosition);

		// Indices map in order: 0 top, 1 top2, 2 middle, 3 middle2, 4 bottom, 5 bottom2.
		if (freePosition == 0)
		{
			return manchasTopPosition.position;
		}
		else if (freePosition == 1)
		{
			return manchasTop2Position.position;
		}
		else if (freePosition == 2)
		{
			return manchasMiddlePosition.position;
		}
		else if (freePosition == 3)
		{
			return manchasMiddle2Position.position;
		}
		else if (freePosition == 4)
		{
			return manchasBottomPosition.position;
		}
		else
		{
			return manchasBottom2Position.position;
		}
	}

	private void SpawnLevelEndWall(float horizontalPositionToSpawn)
	{
		PoolManager.Instance.GetObjectFromPool(ItemsPoolManagerForBosses.Instance.levelEndWallPrefab, new Vector3(horizontalPositionToSpawn, 0, 0));
	}
}
