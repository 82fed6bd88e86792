/*
 * Keeps ring clones ready for reuse. Start builds one queue per pool, keyed by tag, holding
 * pool.size inactive clones. SpawnFromPool takes the head, activates and places it, calls its
 * OnObjectSpawn and puts it back at the tail, so clones are reused round robin. With size 10, the
 * eleventh spawn returns the first clone again, whether or not it is still shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolerScript : MonoBehaviour {

    [System.Serializable]
    public class Pool {
        public string tag;
        public GameObject prefab;
        public int size;
    }

    public static ObjectPoolerScript Instance;

    [Header("Pools")]
    public List<Pool> pools;
    private Dictionary<string, Queue<GameObject>> poolDictionary;

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        poolDictionary = new Dictionary<string, Queue<GameObject>>();
        foreach (Pool pool in pools) {
            Queue<GameObject> objectPool = new Queue<GameObject>();
            for (int i = 0; i < pool.size; i++) {
                GameObject obj = Instantiate(pool.prefab);
                obj.SetActive(false);
                objectPool.Enqueue(obj);
            }
            // A repeated tag makes Add throw.
            poolDictionary.Add(pool.tag, objectPool);
        }
    }

    public GameObject SpawnFromPool(string tag, Vector3 position, Quaternion rotation) {
        GameObject objectToSpawn = poolDictionary[tag].Dequeue();
        objectToSpawn.SetActive(true);
        objectToSpawn.transform.position = position;
        objectToSpawn.transform.rotation = rotation;

        IPooledObjectScript pooledObj = objectToSpawn.GetComponent<IPooledObjectScript>();
        if (pooledObj != null) {
            pooledObj.OnObjectSpawn();
        }

        poolDictionary[tag].Enqueue(objectToSpawn);
        return objectToSpawn;
    }
}
