/*
 * Handles a fish item's collisions. A Cleaner hit or a player pickup deactivates the parent
 * object, and a pickup also plays the sound and spawns a pickup effect from the matching pool.
 * Only non-boss fish ask LevelItemsGenerator for the next item.
 */
using UnityEngine;

public class FishSettings : MonoBehaviour {

    public GameObject parentGO;
    public bool isFishBoss;
    public Sound itemSound;

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Cleaner")) {
            parentGO.SetActive(false);
            if (!isFishBoss)
                LevelItemsGenerator.Instance.SpawnNextItem();
        }
        if (collision.CompareTag("Player")) {
            SoundManager.Instance.PlayFxSound(itemSound);
            if (isFishBoss) {
                PoolManager.Instance.GetObjectFromPool(ItemsPoolManagerForBosses.Instance.pickupObjectPrefab, transform.position);
            } else {
                PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.pickupItemPrefab, transform.position);
                LevelItemsGenerator.Instance.SpawnNextItem();
            }
            parentGO.SetActive(false);
        }
    }
}
