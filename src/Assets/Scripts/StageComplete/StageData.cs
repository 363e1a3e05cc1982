/*
 * Serializable record of the RC and LM gained in a stage.
 */
using System;

[Serializable]
public class StageData
{
	public int rcGains;
	public int lmGains;
}
