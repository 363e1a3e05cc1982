/*
 * Holds the Transform that a ground object exposes as its cluster parent.
 */
using UnityEngine;

public class ClusterParent : MonoBehaviour {

	public Transform clusterTransform;
}
