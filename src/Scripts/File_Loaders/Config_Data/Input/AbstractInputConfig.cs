/*
 * Reports whether tilt steering is allowed: the useTilt flag, forced off whenever the keyboard dev
 * controls report being used.
 */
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
		bool allow = useTilt;
		if(devControls.bUsed == true )
		{
			allow = false;
		}
		return allow;
	}
}
