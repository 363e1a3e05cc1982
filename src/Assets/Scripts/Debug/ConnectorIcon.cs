/*
 * Marks a point in the scene view with a half-transparent sphere, drawn while selected or always
 * when alwaysShow is set; attack start or end points also get a red box.
 */
using UnityEngine;

public class ConnectorIcon : MonoBehaviour 
{
    public bool alwaysShow;
    public bool changeSpeed;
    public bool startAttack;
    public bool endAttack;

    public Color iconColor = Color.yellow;
    public float size = 0.5f;
    public float speed = 8.0f;
	
    void OnDrawGizmosSelected()
    {
        DrawDot();
    }

    void OnDrawGizmos()
    {
        if (alwaysShow)
            DrawDot();
    }

    void DrawDot()
    {
	Color color = iconColor;
	color.a = 0.5f;

	Gizmos.color = color;

        Gizmos.DrawSphere(transform.position, size);

        if (startAttack || endAttack)
        {
            Gizmos.color = Color.red;
            // With size 0.5 this box is 2 tall and centred 1 up, so its base sits on the point.
            Gizmos.DrawCube(transform.position + Vector3.up, new Vector3(size, size * 4, size));
        }
    }
}
