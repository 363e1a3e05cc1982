// Stand-in for NGUI 2.x's widgets, atlas and panel: they hold their text, colours, sprite names and alpha; nothing is drawn here.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = new Color(1f, 1f, 1f, 1f);

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp(value, 0f, 1f); } }

	/// <summary>
	/// MakePixelPerfect does nothing in this stub, unlike NGUI, which resizes the widget to its
	/// pixel size.
	/// </summary>
	public virtual void MakePixelPerfect() { }
	public virtual void Update() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] Color mEffectColor = new Color(0f, 0f, 0f, 1f);

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
}

public class UITexture : UIWidget { }

public class UIAtlas : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp(value, 0f, 1f); } }
}
