/*
 * Spawns ring segments below the falling player from an object pool, one per frame while the
 * player is within range of the lowest ring. Each ring is reset, then given children chosen by
 * phase: starting rings for the first few, random arch prefabs while PlayerScoreScript's ring pool
 * lasts, and finish rings once it is spent. It shares currentRingsPool with PlayerScoreScript and
 * decrements it per spawn. It also reads the level and eachTwoLevelCounter from there to choose
 * the pool and the arch range.
 */
using System.Collections.Generic;
using UnityEngine;

public class RingManagerScript : MonoBehaviour {
    [Header("Ring Spawn Offset")]
    public float prefabSize = 32f;
    public int ammountOnScreen = 8;
    /// <summary>
    /// World distance below the origin where the next ring goes; grows by prefabSize per spawn.
    /// </summary>
    private float ringSpawnOffset;
    private float safeRemoveZone;
    private int LastPrefabIndex;
    /// <summary>
    /// Base number of arch prefabs to pick from, widened by eachTwoLevelCounter.
    /// </summary>
    private int ringArrayFix;

    [Header("Act One")]
    private GameObject gobj;

    [Header("Start Ring")]
    public int startArchCounter;
    private int startCounter;
    private bool isStartBool;

    [Header("Normal Ring")]
    private bool isNormalSpawn;

    [Header("Fimish Ring")]
    public int finishArchCounter;
    private int finishCounter;
    private bool stopFinishSpawn;
    private bool isFinishBool;

    //Components
    [Header("Components")]
    public Transform getPlayerCubeTrans;
    public PlayerScoreScript getPlayerScoreScript;
    List<GameObject> ringToSpawn;
    private ObjectPoolerScript objectPoolerScript;
    private RingSegSpawnerScript gobjScr;

    private void Start() {
        objectPoolerScript = ObjectPoolerScript.Instance;
        ringToSpawn = new List<GameObject>();
        safeRemoveZone = prefabSize;
        ringSpawnOffset = prefabSize / 2;
        isStartBool = true;
        ringArrayFix = 2;
    }

    private void Update() {
        // With the defaults (size 32, 8 on screen) and the player at y 0, this reads -32 > offset
        // - 256. Rings spawn at depths 16, 48, ... 208 and stop once the offset reaches 240;
        // falling further makes room for more, at most one per frame.
        if ((-getPlayerCubeTrans.transform.position.y) - safeRemoveZone > (ringSpawnOffset - ammountOnScreen * prefabSize)) {

            //Spawn on acts
            if(getPlayerScoreScript.currentDifficultyLevel <= 8) {
                // Levels 1 to 8 draw from the act-one pool, later levels from act two.
                gobj = objectPoolerScript.SpawnFromPool("RingsPoolActOne", transform.position, Quaternion.identity);
            }
            if(getPlayerScoreScript.currentDifficultyLevel > 8) {
                gobj = objectPoolerScript.SpawnFromPool("RingsPoolActTwo", transform.position, Quaternion.identity);
            }
          
            //ring spawn on worldPos
            gobj.transform.SetParent(transform);
            // Stacks rings downward: y is minus the offset before it grows.
            gobj.transform.position = new Vector3(transform.position.x, -ringSpawnOffset, transform.position.z);
            ringSpawnOffset += prefabSize;

            //Getting Ring the gameObject script
            gobjScr = gobj.GetComponent<RingSegSpawnerScript>();

            //Reset the ring in the pool
            for (int i = 0; i < gobjScr.customPrefabList.Length; i++) {
                // Pooled rings keep their old children active, so every arch, start and finish
                // child is switched off before new ones are picked.
                gobjScr.customPrefabList[i].archPrefab.SetActive(false);
            }
            gobjScr.startingRing.SetActive(false);
            gobjScr.finishRing.SetActive(false);

            //start counter
            if (isStartBool) {
                // The first startArchCounter rings get a starting ring. The next ring ends this
                // phase and turns on normal spawning in the same frame, so it already gets a
                // random arch; with startArchCounter 2, rings 1 and 2 are starting rings and ring
                // 3 is normal.
                startCounter++;
                if (startCounter >= ammountOnScreen) {
                    startCounter = 0;
                }
                if (startCounter <= startArchCounter && isStartBool) {
                    ringToSpawn.Add(gobjScr.startingRing);
                }
                else if (startCounter > startArchCounter && isStartBool) {
                    isStartBool = false;
                    isNormalSpawn = true;
                }
            }

            //finish spawning boolean
            if (getPlayerScoreScript.currentRingsPool <= 0 && !stopFinishSpawn) {
                // Once the pool is spent, the next finishArchCounter rings get a finish ring;
                // after that, stopFinishSpawn keeps later rings empty.
                isNormalSpawn = false;
                finishCounter++;
                if (finishCounter <= finishArchCounter) {
                    ringToSpawn.Add(gobjScr.finishRing);
                }
                if (finishCounter > finishArchCounter) {
                    stopFinishSpawn = true;
                    finishCounter = 0;
                }
            }

            //CustomPrefabList Spawning//
            if (getPlayerScoreScript.currentRingsPool > 0) {
                // Counted for every spawned ring while the pool lasts, start rings included, not
                // only normal ones.
                getPlayerScoreScript.currentRingsPool--;
                if (isNormalSpawn == true) {
                    int newRandomInt = LastPrefabIndex;
                    // Redraws until the index differs from the last, so the same arch never
                    // appears twice in a row; with the counter at 0 the range is 0 to 1 and arches
                    // alternate. customPrefabList must hold at least 2 + eachTwoLevelCounter
                    // entries.
                    while (newRandomInt == LastPrefabIndex) {

                        if(getPlayerScoreScript.currentDifficultyLevel <= 8) {
                            newRandomInt = Random.Range(0, ringArrayFix + getPlayerScoreScript.eachTwoLevelCounter);
                        }
        
                        if (getPlayerScoreScript.currentDifficultyLevel > 8) {
                            newRandomInt = Random.Range(0, ringArrayFix + getPlayerScoreScript.eachTwoLevelCounter);      
                        }
                    }
                    LastPrefabIndex = newRandomInt;
                    ringToSpawn.Add(gobjScr.customPrefabList[newRandomInt].archPrefab);
                }
            }

            // Children are activated only after all choices are made, then the list is emptied for
            // the next ring.
            foreach (var customSpawner in ringToSpawn) {
                customSpawner.gameObject.SetActive(true);
            }

            //clear the list
            ringToSpawn.Clear();
        }
    }
} 
