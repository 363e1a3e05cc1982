// Stand-in for NGUI 2.x's UIDraggablePanel, UIAnchor and NGUITools: positions and sounds without drawing or dragging.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public bool repositionClipping;

	Vector3 mStart;
	bool mHasStart;

	void Start()
	{
		if (mHasStart) return;
		mStart = transform.localPosition;
		mHasStart = true;
	}

	public void ResetPosition()
	{
		Start();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		transform.localPosition = mStart;
	}
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}

public static class NGUITools
{
	static AudioSource mSource;

	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume <= 0.01f) return null;
		AudioListener listener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
		if (listener == null || !listener.enabled) return null;
		if (mSource == null || mSource.gameObject != listener.gameObject) mSource = listener.gameObject.AddComponent<AudioSource>();
		mSource.clip = clip;
		mSource.volume = volume;
		mSource.pitch = pitch;
		// NGUI uses PlayOneShot, so sounds overlap; this stub's Play cuts off whatever this source
		// was playing.
		mSource.Play();
		return mSource;
	}
}
