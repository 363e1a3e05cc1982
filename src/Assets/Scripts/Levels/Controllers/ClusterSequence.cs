/*
 * Holds cluster prefabs and a queue of indices into them; each NextCluster call instantiates the
 * prefab at the head of the queue and removes that index, so availableClusters counts what is
 * left. Awake saves a copy of the queue when not randomized, picks the next sequence name from
 * exitOptions and raises RegisterSequence. ResetClusterSequence refills the queue with either
 * random indices or the saved copy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ClusterSequence : MonoBehaviour {
	
	public static event System.Action<ClusterSequence> RegisterSequence = delegate{}; 

	// Store an array of cluster objects
	public string[] exitOptions;
	public bool randomize;
	public ClusterObject[] clusterObjects;

	// Prevent continually testing which is the array count which might change
	public List<int> clusterObjectSpawnStack;
	public List<int> clusterObjectSpawnStackBackup;
	
	// Make sure the random array doesn't exceed this
	public int minCount = 10;
	public int maxCount = 15;
	
	string _nextSequence;
	
	public string nextSequence {
		get {
			return _nextSequence;
		}
	}
	
	public int availableClusters {
		get {
			return clusterObjectSpawnStack.Count;
		}
	}


	public void Awake() {
		if(!randomize)
		{
			for(int i = 0; i < clusterObjectSpawnStack.Count; i++)
			{
				clusterObjectSpawnStackBackup.Add(clusterObjectSpawnStack[i]);
			}
		}
        // exitOptions must be non-empty, since the integer Random.Range excludes its upper bound
        // and picks an index from 0 to Length-1.
        _nextSequence = exitOptions[UnityEngine.Random.Range(0, exitOptions.Length)];

        RegisterSequence(this);

	}

	public ClusterObject NextCluster()
	{

		if(clusterObjectSpawnStack.Count > 0)
		{
			GameObject go = Instantiate(clusterObjects[clusterObjectSpawnStack[0]].gameObject) as GameObject;

			//reset clusterObject
			clusterObjectSpawnStack.RemoveAt(0);

			return go.GetComponent<ClusterObject>();
		}
		
		// Returns null once the queue is empty, so callers check availableClusters first.
		return null;
	}
	
	public void ResetClusterSequence()
	{
		// The integer Random.Range excludes maxCount, so the defaults give 10 to 14 entries.
		var add = UnityEngine.Random.Range(minCount, maxCount);
		// Dont let the count go below 1 or above 1000
		add = Mathf.Clamp(add, 1, 1000);
		
		clusterObjectSpawnStack = new List<int>();
		_nextSequence = exitOptions[UnityEngine.Random.Range(0, exitOptions.Length)];
		var previousTile = -1;
		
		
		for(var i = 0; i < add; i++)
		{
			if (randomize)
			{
				var type = UnityEngine.Random.Range(0, clusterObjects.Length);
				// Avoids the same index twice in a row: with 3 prefabs, a repeated 2 becomes
				// (2+1)%3 = 0.
				if(type == previousTile)
				{
					type += 1;
					type = type % clusterObjects.Length;
				}
				clusterObjectSpawnStack.Add(type);
				previousTile = type;
			}
			else
			{
                // Past the end of the saved copy, entries repeat its first index.
                if (i >= clusterObjectSpawnStackBackup.Count)
                {
                    Debug.LogWarning("ResetClusterSequence crash prevent");
                    clusterObjectSpawnStack.Add(clusterObjectSpawnStackBackup[0]);
                }
                else
                {
                    clusterObjectSpawnStack.Add(clusterObjectSpawnStackBackup[i]);
                }
			}
			
			
		}
	}

}
