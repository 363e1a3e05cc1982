/// <summary>
/// Scrolls the main texture sideways. Start picks a random speed and starting x offset; Update
/// advances x by speed per second when animate is set and wraps it into [0,1).
/// </summary>
public class TextureOffsetPusher : UnityEngine.MonoBehaviour
{
    public UnityEngine.Vector2 thisOffset;
    public bool animate;
    public float speed;
    void Start()
    {
		// Replaces any speed set in the inspector.
		speed = UnityEngine.Random.Range(0.002f, 0.02f);
	    thisOffset.x = UnityEngine.Random.Range(0.0f, 1.0f);	    
	    renderer.material.SetTextureOffset("_MainTex", thisOffset);	    
    }

    void Update()
    {
	    if (animate)
	    thisOffset.x = (thisOffset.x + UnityEngine.Time.deltaTime * speed) % 1;
	    	    
	    renderer.material.SetTextureOffset("_MainTex", thisOffset);
    }
}
