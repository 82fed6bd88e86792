/*
 * Builds one ring at Start by filling spawn points with randomly chosen solid pieces and one pass
 * piece, sometimes with a bonus ball, then gives the ring a random starting turn. possibleSpawns
 * holds the points still free, and SpawnItems removes each point as it fills it. If isRotatingRing
 * is set, Update keeps the ring spinning about Y in a direction picked once in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class RingSegmentManagerScript : MonoBehaviour{
    public Transform[] spawnPoints;

    public GameObject[] piecePrefabs;
    public GameObject[] passPiecePrefabs;

    private int rotateDegress = 15;
    private int rotateAngle;
    public bool isRotatingRing;
    private int randomRotationIndex;

    public GameObject bonusBallPrefab;
    private Vector3 ballOffset = new Vector3(3, 5, -5);
    private int randomSpawnIndex;

    private List<Transform> possibleSpawns = new List<Transform>();

    private void Start() {
        // Both draws are 0 or 1: spin direction, and whether the pass piece gets a bonus ball,
        // about half the time.
        randomRotationIndex = Random.Range(0, 2);
        randomSpawnIndex = Random.Range(0, 2);
        // With too few prefabs nothing is spawned or turned, but Update may still spin the ring.
        if (piecePrefabs.Length <= 1) {
            Debug.LogError("Not Enough Prefabs");
            return;
        }
        if(passPiecePrefabs.Length < 2) {
            Debug.LogError("Not Enough Pass Prefabs");
            return;
        }

        for(int i = 0; i < spawnPoints.Length; i++) {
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
        // 24 steps of 15 degrees, so the starting turn is a multiple of 15 from 0 to 345.
        rotateAngle = 360 / rotateDegress;
        transform.Rotate(new Vector3(
            0,
            Random.Range(0, rotateAngle) * rotateDegress, 
            0));
    }

    private void SpawnItems() {
        // Runs Length + 1 times. Each i below Length - 1 fills and removes one random point, i
        // equal to Length - 1 places nothing, and the last pass puts the pass piece on the one
        // point left; for example, 12 points give 11 solid pieces and 1 pass piece.
        for(int i = 0; i <= spawnPoints.Length; i++) {
            int spawnIndex = Random.Range(0, possibleSpawns.Count);
            int pieceIndex = Random.Range(0, piecePrefabs.Length);
            int passPieceIndex = Random.Range(0, passPiecePrefabs.Length);

            if(i < spawnPoints.Length - 1) {             
                GameObject newPiece = Instantiate(piecePrefabs[pieceIndex], possibleSpawns[spawnIndex].position, possibleSpawns[spawnIndex].rotation);
                newPiece.transform.parent = possibleSpawns[spawnIndex].transform;
                possibleSpawns.RemoveAt(spawnIndex); 
            }
            
            if(i >= spawnPoints.Length) {
                GameObject newPiece = Instantiate(passPiecePrefabs[passPieceIndex], possibleSpawns[spawnIndex].position, possibleSpawns[spawnIndex].rotation);
                newPiece.transform.parent = possibleSpawns[spawnIndex].transform;
                if (randomSpawnIndex == 1) {
                    // The offset is added in world axes, not rotated with the spawn point.
                    GameObject bonusBall = Instantiate(bonusBallPrefab, possibleSpawns[spawnIndex].position + ballOffset, possibleSpawns[spawnIndex].rotation);
                    bonusBall.transform.parent = possibleSpawns[spawnIndex].transform;
                }            
                possibleSpawns.RemoveAt(spawnIndex);
            }
        }
    }
}
