/*
 * Removes itself in Start, so it applies no effect of its own.
 */
using UnityEngine;

public class MutatorCanteen : AbstactMutator {

	void Start()
	{
		Destroy(this);
	}
}
