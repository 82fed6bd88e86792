/*
 * Holds a public jump flag that a private method can flip.
 */
using UnityEngine;

public class PlaySoundOnBounceScript : MonoBehaviour {
    public bool isCanJump = true;

    private void IsCanJump() {
        isCanJump = !isCanJump;
    }
}
