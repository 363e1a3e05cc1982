public class HUDFPS : UnityEngine.MonoBehaviour
{
	public float updateInterval = 0.5f;	
	private float accum; // FPS accumulated over the interval
	private int frames; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private string format;
	
	public UILabel fpsLabel;
	
	void Start ()
	{
		timeleft = updateInterval;
	}
	void Update ()
	{

	    if (MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.DebugMenu == false)
	    {
		    fpsLabel.enabled = false;
		    return;
	    }
	    else
	    {
		    fpsLabel.enabled = true;
    	}

	    timeleft -= UnityEngine.Time.deltaTime;
	    accum += UnityEngine.Time.timeScale/UnityEngine.Time.deltaTime;
	    frames++;
	    // Interval ended - update GUI text and start new interval
	    if (timeleft <= 0.0)
	    {
	        // display two fractional digits (f2 format)
	        float fps = accum/frames;
	        format = System.String.Format("{0:F2} FPS", fps);
	        timeleft = updateInterval;
	        accum = 0.0F;
	        frames = 0;
	        fpsLabel.text = format;
	    }
	}
}
