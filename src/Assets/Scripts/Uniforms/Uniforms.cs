/*
 * Serializable uniform list with a display-sorted copy and a per-level unlock query.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Uniforms
{
    public List<Uniform> playerUniforms = new List<Uniform>();	

	public List<Uniform> GetUniformsSorted() {
        List<Uniform> uniformsSorted = new List<Uniform>();
        foreach (Uniform u in playerUniforms)
        {
            uniformsSorted.Add(u);
        }
        // Sorts a copy by displayOrder ascending, so playerUniforms keeps its order; List.Sort is
        // unstable, so ties may land in any order.
        uniformsSorted.Sort((item1, item2) =>
        {
			// this should create a list sorted by the displayOrder property in the Uniform.cs class
            return item1.displayOrder.CompareTo(item2.displayOrder);
        });
		return uniformsSorted;
    }

    public List<Uniform> CheckForUnlocks(int level) {
        List<Uniform> availableUniforms = new List<Uniform>();
        for(int i =0; i < playerUniforms.Count; i++) {
            // Exact match only: returns uniforms unlocked at this level, not those unlocked
            // earlier.
            if(playerUniforms[i].unlockLevel == level) {
                availableUniforms.Add(playerUniforms[i]);
            }
        }

        return availableUniforms;
    }
}
