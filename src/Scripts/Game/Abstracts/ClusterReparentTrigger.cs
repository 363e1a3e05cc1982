/*
 * Reparents the owning hierarchy to the cluster of whatever ground it touches, and keeps a set of
 * linked triggers agreeing on the current and previous cluster.
 */
using UnityEngine;

	public class ClusterReparentTrigger : MonoBehaviour
	{
		public Transform currentParent;
		public Transform previousParent;
		public Transform newTransform;
		public ClusterReparentTrigger[] clusterReparentTriggers;
		
		private void OnTriggerEnter(Collider other)
		{
			if (other.tag == "ground")
			{
				newTransform = other.GetComponent<ClusterParent>().clusterTransform;
				// Skipping the previous parent stops a switch straight back to the cluster that
				// was just left.
				if (( currentParent != newTransform) && (newTransform != previousParent))
				{			
					previousParent = currentParent;			
					currentParent = newTransform;
					// Reaches ClusterReparent's private Reparent, because SendMessage ignores
					// access modifiers.
					SendMessageUpwards("Reparent", currentParent, SendMessageOptions.DontRequireReceiver);
					
					UpdateOthers();
				}
			}
		}
		
		private void UpdateOthers()
		{
			for (int i = 0; i < clusterReparentTriggers.Length; i++)
			{
				clusterReparentTriggers[i].UpdateCurrentTrigger(currentParent);
			}
		}
		
		public void UpdateCurrentTrigger(Transform newParent)
		{
			previousParent = currentParent;
			currentParent = newParent;
			
		}
		
	}
