/*
 * Marks the XP bonus as used on start, then removes itself.
 */
using UnityEngine;

public class MutatorFieldGuide : AbstactMutator {

	void Start()
	{	
		ResourceLoader.Instance.TransientData.usedXPBonus = true;
		
		Destroy(this);
	}
	
}
