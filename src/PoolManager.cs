/*
 * Keeps reusable copies of prefabs so objects are activated and moved instead of created each
 * time. CreatePool fills one queue per prefab with inactive copies grouped under a PoolItems
 * object, and GetObjectFromPool cycles through that queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour
{
    private static PoolManager poolManagerInstance;

    /// <summary>
    /// Pools are keyed by the prefab's instance ID, so every request for the same prefab object
    /// shares one pool.
    /// </summary>
    private Dictionary<int, Queue<GameObject>> poolDictionary = new Dictionary<int, Queue<GameObject>>();

    public static PoolManager Instance
    {
        get
        {
            if (poolManagerInstance == null)
            {
                poolManagerInstance = FindObjectOfType<PoolManager>();
            }
            return poolManagerInstance;
        }
    }
    public void CreatePool(GameObject prefab, int poolSize)
    {
        Transform parentPoolItems;
        if (!GameObject.Find("PoolItems")) parentPoolItems = new GameObject("PoolItems").transform;
        else parentPoolItems = GameObject.Find("PoolItems").transform;

        int poolKey = prefab.GetInstanceID();
        // A second call for a prefab already pooled adds nothing, whatever size it asks for.
        if (!poolDictionary.ContainsKey(poolKey))
        {
            poolDictionary.Add(poolKey, new Queue<GameObject>());
            for (int i = 0; i < poolSize; i++)
            {
                GameObject newObject = Instantiate(prefab);
                newObject.SetActive(false);
                poolDictionary[poolKey].Enqueue(newObject);
                newObject.transform.parent = parentPoolItems;
            }
        }
    }
    public GameObject GetObjectFromPool(GameObject prefab, Vector3 position)
    {
        int poolKey = prefab.GetInstanceID();
        if (poolDictionary.ContainsKey(poolKey))
        {
            // The oldest copy is moved to the back and returned, whether or not it is still in
            // use; with a pool of 3, the fourth request reuses the first copy. A pool created with
            // size zero makes Dequeue throw, and a prefab with no pool gets null.
            GameObject objectToReuse = poolDictionary[poolKey].Dequeue();
            poolDictionary[poolKey].Enqueue(objectToReuse);
            objectToReuse.SetActive(true);
            objectToReuse.transform.position = position;
            objectToReuse.transform.rotation = Quaternion.identity;

            return objectToReuse;
        }
        return null;
    }
}
