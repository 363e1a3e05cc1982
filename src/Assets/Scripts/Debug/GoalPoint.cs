/*
 * Draws a translucent blue 2x4x2 editor box whose base rests on this object's position.
 */
using UnityEngine;

public class GoalPoint : MonoBehaviour 
{
    void OnDrawGizmos()
    {
        Color color = Color.blue;
        color.a = 0.5f;

        Gizmos.color = color;
        Gizmos.DrawCube(transform.position + Vector3.up * 2, new Vector3(2, 4, 2));
    }
}
