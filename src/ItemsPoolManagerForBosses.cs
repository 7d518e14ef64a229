/*
 * Boss-level counterpart that sets Instance in Awake but creates its four pools in Start, after
 * the scene's Awake calls, so PoolManager.Instance is available by then.
 */
using UnityEngine;

public class ItemsPoolManagerForBosses : MonoBehaviour {

    public GameObject pickupObjectPrefab;
    public GameObject levelEndWallPrefab;
    public GameObject deathPoePrefab;
    public GameObject fishPrefab;

    public static ItemsPoolManagerForBosses Instance;

    void Awake() {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        PoolManager.Instance.CreatePool(pickupObjectPrefab, 4);
        PoolManager.Instance.CreatePool(levelEndWallPrefab, 1);
        PoolManager.Instance.CreatePool(deathPoePrefab, 1);
        PoolManager.Instance.CreatePool(fishPrefab, 2);
    }
}
