/*
 * Spawns up to three pooled fish during the level, one for each open slot, each at a random time
 * within that slot's own window.
 */
using System.Collections;
using UnityEngine;

public class FishGeneratorForBosses : MonoBehaviour
{
	public GameObject fishPrefab;
	public bool[] fishSlots = new bool[3];

	private void Start()
	{
		int fishTaked = PlayerStatsManager.Instance.fishesInLevel[PlayerStatsManager.Instance.CurrentChapter].fishesInLevel[4];

		// Three minus the count read from the chapter's stats, floored at 0; a count of 1 opens
		// slots 0 and 1, whose fish come at 3–9s and 12–22s.
		int slotCount = 3 - fishTaked;
		if (slotCount < 0) { slotCount = 0; }

		for (int i = 0; i < fishSlots.Length; i++)
		{
			if (slotCount > i)
			{
				fishSlots[i] = true;
			}
		}

		if (fishSlots[0])
		{
			StartCoroutine(SpawnFishCoroutine(Random.Range(3f, 9f)));
		}

		if (fishSlots[1])
		{
			StartCoroutine(SpawnFishCoroutine(Random.Range(12f, 22f)));
		}

		if (fishSlots[2])
		{
			StartCoroutine(SpawnFishCoroutine(Random.Range(24f, 30f)));
		}
	}

	IEnumerator SpawnFishCoroutine(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		// A fish is spawned only if the game is still active when its time comes.
		if (GameManager.Instance.IsGameActive)
		{
			PoolManager.Instance.GetObjectFromPool(fishPrefab, transform.position);
		}
	}
}
