using UnityEngine;

/// <summary>
/// Plays a button sound in response to NGUI's hover, press and click messages. It plays only for
/// the event chosen in trigger, and only while the player's sound setting is on.
/// </summary>
public class MartiansUIButtonSound : MonoBehaviour
{
	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
	public float pitch = 1f;

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
	
	void OnHover (bool isOver)
	{
		if (enabled)
		{
			// && binds tighter than ||, so this matches hover-in with OnMouseOver or hover-out
			// with OnMouseOut.
			if (isOver && trigger == Trigger.OnMouseOver ||
				!isOver && trigger == Trigger.OnMouseOut)
			{
				if(ResourceLoader.Instance.CachedGameplayVars.sound)	NGUITools.PlaySound(audioClip, volume, pitch);
			}
		}
	}
	
	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if (isPressed && trigger == Trigger.OnPress ||
				!isPressed && trigger == Trigger.OnRelease)
			{
				if(ResourceLoader.Instance.CachedGameplayVars.sound)	NGUITools.PlaySound(audioClip, volume, pitch);
			}
		}
	}
	
	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			if(ResourceLoader.Instance.CachedGameplayVars.sound)
			{
				NGUITools.PlaySound(audioClip, volume, pitch);
			}
		}
	}
}
