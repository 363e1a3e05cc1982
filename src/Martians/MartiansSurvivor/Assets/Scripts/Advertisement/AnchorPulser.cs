/*
 * Ping-pongs a UI anchor's relative offset between startPos and endPos every frame, at a speed set
 * by rate.
 */
using UnityEngine;

public class AnchorPulser : MonoBehaviour
{
    public UIAnchor anchor;

    public Vector2 startPos;
    public Vector2 endPos;

    public float rate = 2.0f;

    private float accum = 1.0f;
    private float dir = 1.0f;

	void Update ()
    {
        // The bounds are checked before the step, so one frame may overshoot before the value is
        // clamped and reversed.
        if(accum > 0.95f)
        {
            accum = 0.95f;
            dir = -1.0f;
        }
        else if(accum < 0.05f)
        {
            accum = 0.05f;
            dir = 1.0f;
        }

        accum += rate * Time.deltaTime * dir;

        anchor.relativeOffset = Vector2.Lerp(startPos, endPos, accum);
	}
}
