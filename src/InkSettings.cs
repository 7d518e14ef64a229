/*
 * Drives an ink item that stays still until the PoeController object comes near, then falls and
 * turns into a pickup when it lands on a Building or RedDead object. Cleaner or player contact
 * retires the parent object and requests the next item. The pickup effect and sound appear only
 * when speed is not increased.
 */
using UnityEngine;

public class InkSettings : MonoBehaviour {

    public GameObject parentGO;
    public Sound itemSound;

    private Rigidbody2D myRigidbody;
    PoeController poeController;
    bool isVisible;

    private void OnEnable() {
        // Reset on every enable, so an ink reused from the pool starts hidden and still again.
        isVisible = false;
    }

    private void Start() {
        myRigidbody = GetComponent<Rigidbody2D>();
        poeController = FindObjectOfType<PoeController>();
        if (poeController == null)
            this.enabled = false;
    }

    private void Update() {
        if (!isVisible) {
            // Example: PoeController at x 10 and the parent at x 13.5 gives 3.5, which is under 4,
            // so the ink starts falling at 1.5 units per second.
            if (Mathf.Abs(poeController.transform.position.x - transform.parent.position.x) < 4f) {
                isVisible = true;
                myRigidbody.velocity = new Vector2(0f, -1.5f);
            }
        }

        if (!isVisible) {
            myRigidbody.velocity = Vector2.zero;
        }
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Building") || collision.CompareTag("RedDead")) {
            if (!isVisible) {
                // Landing before it has been reached moves the parent to the first vertical slot
                // and keeps its x.
                parentGO.transform.position = new Vector3(transform.position.x, LevelItemsGenerator.Instance.itemVerticalSlots[0], transform.position.z);
            } else {
                PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.pickupItemPrefab, transform.position);
                parentGO.SetActive(false);
                LevelItemsGenerator.Instance.SpawnNextItem();
            }
        }
        if (collision.CompareTag("Cleaner")) {
            parentGO.SetActive(false);
            LevelItemsGenerator.Instance.SpawnNextItem();
        }
        if (collision.CompareTag("Player")) {
            if (!poeController.IsSpeedIncresead) {
                SoundManager.Instance.PlayFxSound(itemSound);
                PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.pickupItemPrefab, transform.position);
            }
            parentGO.SetActive(false);
            LevelItemsGenerator.Instance.SpawnNextItem();
        }
    }
}
