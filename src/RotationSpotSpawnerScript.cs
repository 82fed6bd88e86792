/*
 * Fills every spawn point of a ring with a random piece at Start, then turns the ring by a random
 * multiple of 15 degrees. If isRotatingRing is set, it spins the ring about Y at 40 degrees per
 * second in a direction chosen once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class RotationSpotSpawnerScript : MonoBehaviour{

    public Transform[] spawnPoints;

    public GameObject[] piecePrefabs;

    private int rotateDegress = 15;
    private int rotateAngle;
    public bool isRotatingRing;
    private int randomRotationIndex;

    private List<Transform> possibleSpawns = new List<Transform>();

    private void Start() {
        randomRotationIndex = Random.Range(0, 2);

        // Needs at least two prefabs; otherwise nothing spawns and no starting turn is applied,
        // though Update may still spin the ring.
        if (piecePrefabs.Length <= 1) {
            Debug.LogError("Not Enough Prefabs");
            return;
        }

        for (int i = 0; i < spawnPoints.Length; i++) {
            possibleSpawns.Add(spawnPoints[i]);
        }
        SpawnItems();
        RandomSpawnRotation();
    }

    private void Update() {
        if (isRotatingRing) {
            if (randomRotationIndex == 0) {
                transform.Rotate(new Vector3(0, 40, 0) * Time.deltaTime);
            }
            if (randomRotationIndex == 1) {
                transform.Rotate(new Vector3(0, -40, 0) * Time.deltaTime);
            }
        }

    }

    private void RandomSpawnRotation() {
        rotateAngle = 360 / rotateDegress;
        transform.Rotate(new Vector3(
            0,
            Random.Range(0, rotateAngle) * rotateDegress,
            0));
    }

    private void SpawnItems() {
        // The extra last iteration draws indices but places nothing, so each point gets exactly
        // one piece, taken from the shrinking list so no point is used twice.
        for (int i = 0; i <= spawnPoints.Length; i++) {
            int spawnIndex = Random.Range(0, possibleSpawns.Count);
            int pieceIndex = Random.Range(0, piecePrefabs.Length);

            if (i < spawnPoints.Length) {
                GameObject newPiece = Instantiate(piecePrefabs[pieceIndex], possibleSpawns[spawnIndex].position, possibleSpawns[spawnIndex].rotation);
                newPiece.transform.parent = possibleSpawns[spawnIndex].transform;
                possibleSpawns.RemoveAt(spawnIndex);
            }
        }
    }
}
