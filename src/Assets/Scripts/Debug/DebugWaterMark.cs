/*
 * Singleton label that survives scene loads, sits 10 units back, and shows debugInfoData's text,
 * or nothing when unset.
 */
using UnityEngine;

public class DebugWaterMark : MonoSingleton<DebugWaterMark> 
{
    public UILabel debugLabel;
    public TextAsset debugInfoData;

    protected override void Init()
    {
    }

	// Use this for initialization
	void Start () 
    {
        DontDestroyOnLoad(gameObject);
        transform.localPosition = Vector3.back * 10;

        debugLabel.text = debugInfoData != null ? debugInfoData.text : string.Empty;
	}
}
