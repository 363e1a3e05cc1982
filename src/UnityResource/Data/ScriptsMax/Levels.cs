/*
 * Serializable wrapper holding the list of Level entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class Levels
{
	public List<Level> levels = new List<Level>();
}
