/*
 * Moves the cube down once tapped and turns trigger contacts into score state. Update falls
 * fallSpeed units per second (4 units in a 0.1 second frame at 40) until the cube is destroyed or
 * finished. OnTriggerEnter goes by tag: Danger destroys, Pass adds a point, and Finish stops the
 * run on the sibling PlayerScoreScript.
 */
using UnityEngine;

public class PlayerCubeScript : MonoBehaviour {

    [Header("Movement")]
    public float fallSpeed = 40f;
    public bool isPlayerMoved;
    public bool isDestroyed;

    private PlayerScoreScript getPlayerScoreScript;

    private void Start() {
        getPlayerScoreScript = GetComponent<PlayerScoreScript>();
    }

    private void Update() {
        if (isPlayerMoved && !isDestroyed && !getPlayerScoreScript.isPlayerFinished) {
            transform.position += Vector3.down * fallSpeed * Time.deltaTime;
        }
    }

    private void OnMouseDown() {
        isPlayerMoved = true;
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Danger")) {
            isDestroyed = true;
        }
        if (other.CompareTag("Pass")) {
            getPlayerScoreScript.score++;
        }
        if (other.CompareTag("Finish")) {
            getPlayerScoreScript.isPlayerFinished = true;
        }
    }
}
