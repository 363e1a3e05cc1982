/*
 * Moves this object under a new parent when it is sent a Reparent message.
 */
using UnityEngine;

	public class ClusterReparent : MonoBehaviour
	{
		
		private void Reparent(Transform newParent)
		{
			transform.parent = newParent;
		}
	}
