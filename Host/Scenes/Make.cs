using System.Reflection;
using UnityEngine;

// Builds scene objects in code: children, widgets, buttons wired by UIButtonMessage, named placeholders for art and sound.
public static class Make
{
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

	public static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(GameObject parent, string name, string spriteName)
	{
		UISprite sprite = Add<UISprite>(parent, name);
		sprite.spriteName = spriteName;
		return sprite;
	}

	// A button whose click sends function to target (null: to itself), with its click sound and, if given, its own label or sprite.
	public static UIButton Button(GameObject parent, string name, GameObject target, string function, string text, string spriteName = null)
	{
		GameObject go = Child(parent, name);
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		go.AddComponent<MartiansUIButtonSound>().audioClip = Clip("snd_uiClick_1");
		if (text != null)
			go.AddComponent<UILabel>().text = text;
		if (spriteName != null)
			go.AddComponent<UISprite>().spriteName = spriteName;
		return go.AddComponent<UIButton>();
	}

	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	public static AudioSource Source(GameObject parent, string name, string clip, bool loop)
	{
		AudioSource source = Add<AudioSource>(parent, name);
		source.clip = Clip(clip);
		source.loop = loop;
		return source;
	}

	// A private serialized field, set as the inspector would.
	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
