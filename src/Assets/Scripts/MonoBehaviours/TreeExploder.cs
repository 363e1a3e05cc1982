/*
 * On hitting an object named exactly "tree_collider", plays the smash animation and optional
 * sound, then removes its capsule collider so it triggers only once.
 */
using UnityEngine;

public class TreeExploder : MonoBehaviour {

	

	public Animation anim;
	[SerializeField]
	private AudioSource treesmashAudio;

	void OnCollisionEnter(Collision collision)
	{
		Debug.LogWarning("TREEEEEEEEEEEEEEEEE "+collision.gameObject.name);
		if(collision.gameObject.name=="tree_collider")
		{
			anim.Play();
			if(treesmashAudio)
			{
				treesmashAudio.Play();
			}
			Destroy(GetComponent<CapsuleCollider>());
		}
	}
}
