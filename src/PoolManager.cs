/*
 * Reuses inactive copies of a prefab held in a queue. Start fills it with initialPoolSize copies,
 * GetPooledItem dequeues and activates one or creates another when empty, and ReturnToPool
 * deactivates and requeues. Calls before Start find itemPool null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PoolManager : MonoBehaviour
{
    public GameObject listItemPrefab;
    public int initialPoolSize = 30;
    private Queue<GameObject> itemPool;

    private void Start()
    {
        itemPool = new Queue<GameObject>();
        for (int i = 0; i < initialPoolSize; i++)
        {
            GameObject item = Instantiate(listItemPrefab);
            item.SetActive(false);
            itemPool.Enqueue(item);
        }
    }

    public GameObject GetPooledItem()
    {
        if (itemPool.Count > 0)
        {
            GameObject item = itemPool.Dequeue();
            item.SetActive(true);
            return item;
        }
        else
        {
            // Instantiate keeps the prefab's own active state.
            GameObject item = Instantiate(listItemPrefab);
            return item;
        }
    }

    public void ReturnToPool(GameObject item)
    {
        item.SetActive(false);
        itemPool.Enqueue(item);
    }
}
