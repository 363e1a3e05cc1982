/*
 * Follows a target after each frame's movement, easing its yaw and its height toward the target's,
 * then placing itself dist behind and aiming at the target.
 */
using UnityEngine;

public class SmoothCam : MonoBehaviour
{


	public Transform target;
	public float dist;
	public float height;
	public float hDamp;
	public float rDamp;

	void LateUpdate ()
	{
		if( target != null )
		{
			float rot_y = target.eulerAngles.y;
			float h = target.position.y + height;
			
			float camRot_y = transform.eulerAngles.y;
			float camHeight = transform.position.y;
			
			// The damping times deltaTime is the fraction of the gap closed per frame, so rDamp 2
			// at 0.02 s closes 4% of the angle difference.
			camRot_y = Mathf.LerpAngle(camRot_y, rot_y, rDamp * Time.deltaTime);
			camHeight = Mathf.Lerp(camHeight, h, hDamp * Time.deltaTime);
			
			// move camera position to player
			transform.position = target.position;
			// back up
			
			Vector3 targetPos = transform.position;
			// Steps back horizontally along the eased yaw only.
			targetPos -= Quaternion.Euler(new Vector3(0, camRot_y, 0)) * Vector3.forward * dist;
			targetPos.y = camHeight;
			
			transform.position = targetPos;
			transform.LookAt ( target );
		}	
	}
	
	
}
