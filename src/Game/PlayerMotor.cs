/*
 * Rigidbody runner that drives the player forward at a constant speed while input steers it
 * sideways, and applies a jump impulse when one is requested while grounded. Each physics step it
 * checks the ground with a short downward raycast against the TileLayer, works out the change of
 * velocity needed to reach the target, weakens it in the air, and applies it as an acceleration.
 * Other code sets movementDirection, doJump, jumpVel, isDead and allowInput.
 */
using UnityEngine;

public class PlayerMotor : MonoBehaviour 
{
    public Vector3 movementDirection = new Vector3();
    [HideInInspector] public Vector3 movementTarget = new Vector3();
    [HideInInspector] public Vector3 facingDirection = new Vector3();

    public float speedX = 5f;
    public float speedZ = 15f;
    
    public float snappiness = 50f;
    public float jumpHeight = 25f;
    public float jumpVel = 0f;

    public bool isGrounded = false;
    public bool doJump = false;
    public bool isDead = false;
    public bool allowInput = false;

    public float groundRange = 0.1f;
    public float mag = 0;

    void FixedUpdate()
    {
        if (isDead)
            return;

        if (!allowInput)
            return;

        isGrounded = _isGrounded();

        // Calculate how fast we should be moving
        Vector3 movement = movementDirection;
        // Only x is scaled; the forward target speed comes from speedZ regardless of
        // movementDirection.z.
        movement.x *= speedX;

        // Apply a force that attempts to reach our target velocity
        Vector3 offset = movement + Vector3.forward * speedZ;
        // With a current z speed of 10 and speedZ 15, the z change is 5, which becomes an
        // acceleration of 250 with snappiness 50.
        Vector3 velocityChange = (offset - rigidbody.velocity);

        if (!isGrounded)
            velocityChange *= 0.05f;

        mag = velocityChange.magnitude;

        if (isGrounded && doJump)
        {
            // The impulse is jumpHeight times jumpVel; jumpVel and doJump are cleared so each
            // request fires one jump only.
            rigidbody.AddForce(Vector3.up * (jumpHeight * jumpVel), ForceMode.Impulse);
            doJump = false;
            jumpVel = 0;
        }

        // Zeroing y keeps the steering force from cancelling gravity or the jump impulse.
        velocityChange.y = 0;
        rigidbody.AddForce(velocityChange * snappiness, ForceMode.Acceleration);
    }
    
    bool _isGrounded()
    {
        // With groundRange 0.1 the ray starts 1.05 above the pivot and reaches down to 0.95 above
        // it.
        Vector3 startH = transform.position + Vector3.up + Vector3.up * (groundRange * 0.5f);
        Debug.DrawRay(startH, -Vector3.up, Color.cyan);
        return Physics.Raycast(startH, -Vector3.up, groundRange, 1 << LayerMask.NameToLayer("TileLayer"));
    }
}
