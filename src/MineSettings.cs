/*
 * Handles what a mine's trigger touches, acting on parentGO: zone markers start and stop its
 * moving sound, and buildings lift it to the first item slot. A RedDead or Cleaner contact removes
 * it and requests the next item, and the player sets it off while the game is active.
 */
using UnityEngine;

public class MineSettings : MonoBehaviour
{
	public GameObject parentGO;
    public Sound itemSound;             // Suena cuando comienza a moverse.
    public Sound collisionSound;        // Suena cuando impacta con Kate.

    PoeController poeController;

    private void Start()
    {
        poeController = FindObjectOfType<PoeController>();
        // Without a player in the scene, the component disables itself.
        if (poeController == null) {
            this.enabled = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("GameplayEffectOn")) {
            SoundManager.Instance.PlayFxSound(itemSound);
        }

        if (collision.CompareTag("GameplayEffectOff")) {
            SoundManager.Instance.StopFxSound(itemSound);
        }

        if (collision.CompareTag("Building")) {
            parentGO.transform.position = new Vector3(transform.position.x, LevelItemsGenerator.Instance.itemVerticalSlots[0], transform.position.z);
        }
        if (collision.CompareTag("RedDead")) {
			// A RedDead contact shows the pickup effect at the mine's spot before hiding it.
			PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.pickupItemPrefab, transform.position);

			parentGO.gameObject.SetActive (false);
            LevelItemsGenerator.Instance.SpawnNextItem();
        }
        if (collision.CompareTag("Cleaner")) {
            parentGO.gameObject.SetActive(false);
            LevelItemsGenerator.Instance.SpawnNextItem();
        }
        // This branch shows the explosion, plays the impact sound and hides the mine, but does not
        // request the next item.
        if (GameManager.Instance.IsGameActive && collision.CompareTag("Player"))
        {
			PoolManager.Instance.GetObjectFromPool (ItemsPoolManager.Instance.mineExplosionPrefab, transform.position);
            SoundManager.Instance.PlayFxSound(collisionSound);
			parentGO.gameObject.SetActive (false);
        }
    }
}
