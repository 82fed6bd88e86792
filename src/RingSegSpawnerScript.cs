/*
 * Holds the child objects a pooled ring can show, which RingManagerScript switches on and off,
 * plus an empty spawn hook.
 */
using UnityEngine;

public interface IPooledObjectScript {
    void OnObjectSpawn();
}

public class RingSegSpawnerScript : MonoBehaviour, IPooledObjectScript {
    [Header("Construction")]
    [SerializeField]
    public CustomPrefabList[] customPrefabList;
    private int pickRandomArch;

    [Header("Bonuses Spawns")]
    private int pickRandomBonus;

    [Header("Size")]
    public GameObject startingRing;
    public GameObject finishRing;

    public void OnObjectSpawn() {
    }
}

/// <summary>
/// Pairs a label with one arch prefab so they can be edited together as an inspector entry.
/// </summary>
[System.Serializable]
public class CustomPrefabList {
    public string name;
    public GameObject archPrefab;
}
