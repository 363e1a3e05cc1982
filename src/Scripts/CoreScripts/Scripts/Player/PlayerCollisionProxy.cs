/*
 * Holds a capsule collider and the GusPlayerController it belongs to, and has no behavior of its
 * own.
 */
using UnityEngine;

public class PlayerCollisionProxy : MonoBehaviour 
{
	public 	CapsuleCollider capsule;
	public GusPlayerController owner;
}
