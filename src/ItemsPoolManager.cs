/*
 * Publishes itself as Instance and creates pools of fixed sizes for each level item, effect and
 * end-wall prefab, for example 5 letters and 1 end wall.
 */
using UnityEngine;

public class ItemsPoolManager : MonoBehaviour {

    public GameObject pickupLetterPrefab;
    public GameObject pickupItemPrefab;
    public GameObject mineExplosionPrefab;
    public GameObject levelEndWallPrefab;
    public GameObject deathPoePrefab;
    public GameObject laudanoPrebab;
    public GameObject minePrefab;
    public GameObject fishPrefab;
    public GameObject letterPrefab;
    public GameObject inkPrefab;

    public static ItemsPoolManager Instance;

    /// <summary>
    /// Runs in Awake so the pools exist before other components ask PoolManager for these prefabs;
    /// PoolManager.Instance must already be set at this point.
    /// </summary>
    void Awake() {
        Instance = this;
        PoolManager.Instance.CreatePool(pickupLetterPrefab, 4);
        PoolManager.Instance.CreatePool(pickupItemPrefab, 4);
        PoolManager.Instance.CreatePool(mineExplosionPrefab, 1);
        PoolManager.Instance.CreatePool(levelEndWallPrefab, 1);
        PoolManager.Instance.CreatePool(deathPoePrefab, 1);
        PoolManager.Instance.CreatePool(letterPrefab, 5);
        PoolManager.Instance.CreatePool(laudanoPrebab, 3);
        PoolManager.Instance.CreatePool(inkPrefab, 3);
        PoolManager.Instance.CreatePool(minePrefab, 3);
        PoolManager.Instance.CreatePool(fishPrefab, 3);
    }
}
