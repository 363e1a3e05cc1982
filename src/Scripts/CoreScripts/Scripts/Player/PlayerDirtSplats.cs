/*
 * Show starts playback of the assigned particle system, and nothing here stops it.
 */
using UnityEngine;

public class PlayerDirtSplats : MonoBehaviour 
{
	public ParticleSystem	particles;
	public void Show()
	{
		particles.Play();
	}
}
