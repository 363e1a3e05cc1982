/*
 * Draws a half-transparent blue 2×4×2 box in the editor, with its base at the spawn position.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {

	void OnDrawGizmos() {
		Color col = Color.blue;
		col.a = 0.5f;
        Gizmos.color = col;
        Gizmos.DrawCube(transform.position + Vector3.up * 2.0f, new Vector3(2.0f, 4.0f, 2.0f));
    }
}
