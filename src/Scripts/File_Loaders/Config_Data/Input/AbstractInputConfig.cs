using UnityEngine;

public class AbstractInputConfig {
	
	protected InputStyleKeyboard devControls;
	protected bool useTilt;
	public AbstractInputConfig()
	{
		devControls = new InputStyleKeyboard();
	}
	
	public virtual bool AllowTilt()
	{
		bool b = useTilt;
		if(devControls.bUsed == true )
		{
			b = false;
		}
		return b;
	}
}
