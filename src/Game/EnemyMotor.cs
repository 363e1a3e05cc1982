/*
 * Each physics step, while movement is allowed and the body is not kinematic, steers the rigidbody
 * toward targetRB. The direction is smoothed, and a force moves the velocity toward that direction
 * times moveRate. A yaw rate comes from the signed angle between the current forward and the
 * smoothed direction.
 */
using UnityEngine;

public class EnemyMotor : MonoBehaviour 
{
    public Vector3 movementDirection = new Vector3();
    [HideInInspector] public Vector3 movementTarget = new Vector3();
    [HideInInspector] public Vector3 facingDirection = new Vector3();
    public Vector3 moveSpeed;
    public bool allowMovement;
    public Rigidbody targetRB;
    public float moveRate = 5.0f;
    public float oriantationMultiplier = 2.5f;
    public float backtrackIntensity = 0.5f;
    public float smoothness = 1.0f;

    private Vector3 smoothedDirection = Vector3.zero;

    void FixedUpdate()
    {
        if (!allowMovement)
            return;

        if (rigidbody.isKinematic)
            return;

        Vector3 tryPos = (targetRB.position - transform.position);
        tryPos.Normalize();

        // smoothedDirection starts at zero, so early steps push weakly and only build toward the
        // full direction over time.
        smoothedDirection = Vector3.Slerp(smoothedDirection, tryPos, Time.deltaTime * 3f);

        float dirChange = 1f;
        // The force is the gap between the wanted and the current velocity, so it shrinks as the
        // body reaches moveRate.
        Vector3 velocityChange = (smoothedDirection * moveRate) - rigidbody.velocity;

        // A dot above 0.8 means the target is within about 37 degrees of forward. Otherwise the
        // body is pushed back by backtrackIntensity while it turns oriantationMultiplier times
        // faster.
        if (Vector3.Dot(tryPos, transform.forward) > 0.8f)
        {
            rigidbody.AddForce(velocityChange, ForceMode.Force);
        }
        else
        {
            rigidbody.AddForce(-velocityChange * backtrackIntensity, ForceMode.Force);
            dirChange = oriantationMultiplier;
        }

        Vector3 currentForwardDirection = smoothedDirection;

        if (currentForwardDirection == Vector3.zero)
        {
            rigidbody.angularVelocity = Vector3.zero;
        }
        else 
        {
            float angle = AngleAroundAxis (transform.forward, currentForwardDirection, Vector3.up);
            // Example: a target 30 degrees to the right inside the cone gives an angular velocity
            // of 30 * 0.2 = 6 about up; outside the cone with the multiplier at 2.5, it gives 15.
            rigidbody.angularVelocity = (Vector3.up * angle * 0.2f) * dirChange;
        }
    }

    static float AngleAroundAxis (Vector3 dirA, Vector3 dirB, Vector3 axis) 
    {
        // Project A and B onto the plane orthogonal target axis
        dirA = dirA - Vector3.Project (dirA, axis);
        dirB = dirB - Vector3.Project (dirB, axis);

        // Find (positive) angle between A and B
        float angle = Vector3.Angle (dirA, dirB);

        // Return angle multiplied with 1 or -1
        return angle * (Vector3.Dot (axis, Vector3.Cross (dirA, dirB)) < 0 ? -1 : 1);
    }
}
