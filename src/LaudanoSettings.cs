/*
 * Handles what an item's trigger touches, acting on parentGO rather than on its own object.
 */
using UnityEngine;

public class LaudanoSettings : MonoBehaviour {
	public GameObject parentGO;                 // Game object que contiene las características de prefab.
    public Sound itemSound;                     // Relacionado al laudano.

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Building")) {
            // Touching a building lifts the item to the first item slot's height, keeping its x
            // and z.
            parentGO.transform.position = new Vector3(transform.position.x, LevelItemsGenerator.Instance.itemVerticalSlots[0], transform.position.z);
        }
        if (collision.CompareTag("Cleaner")) {
            parentGO.gameObject.SetActive(false);
            LevelItemsGenerator.Instance.SpawnNextItem();
        }
        if (collision.CompareTag("Player")) {
			// The pickup effect and sound are skipped while laudano is already active, but the
			// item is still removed and the next one requested.
			if (!GameManager.Instance.IsLaudanoActive) {
				PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.pickupItemPrefab, transform.position);
                SoundManager.Instance.PlayFxSound(itemSound);
			}
            parentGO.gameObject.SetActive(false);
            LevelItemsGenerator.Instance.SpawnNextItem();
        }
    }
}
