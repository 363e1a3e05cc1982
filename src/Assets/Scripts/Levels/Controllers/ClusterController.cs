using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClusterController : MonoBehaviour
{
	public bool useTutorials = false;
	public bool ignoreCurve = false;
	public ClusterSequence startSequence;
	public AnimationCurve curve;
	public Transform playerTransform;
	[HideInInspector]
	public float curveOffset = 1f;
	public int maxVisibleTiles = 7;
	public int startingTiles = 4;
	public bool reverseCulling = false;

	public static event System.Action StartingSequencesBuilt = delegate { };
	public static event System.Action OnInitalPackagesLoaded = delegate { };
	
	/// <summary>
	/// This initial handler counts every raise, whatever else subscribes.
	/// </summary>
	public static event System.Action OnClusterSpawned = delegate{totalClustersSpawned++;};
	public static int totalClustersSpawned = 0;

	ClusterSequence currentSequence;
	ClusterObject currentCluster;
	public ClusterObject lastCluster;
	ClusterObject startingCluster;

	public List<ClusterObject> visibleClusters;
	public List<ClusterSequence> loaded_sequences;
	private ClusterObject _tmpClusterA, _tmpAlignCluster;

	// Dictionary for cached ClusterSequences - not loaded at start, appended as required to make the most of memory
	Dictionary<string, ClusterSequence> cachedSequences;
	public List<string> startingPackages;
	bool bInitalLoad = false;

    // Cache a loaded sequence and track it while the starting packages load
    public void RegisterSequence(ClusterSequence cs)
    {
        // Replaces the null placeholder LoadSequence put in, which is what ends the wait in
        // SpawnClusterCoroutine.
        cachedSequences[cs.name] = cs;
        cs.transform.parent = this.transform;

        // Only sequences arriving during the initial load become start candidates.
        if (bInitalLoad)
            loaded_sequences.Add(cs);

    }

	void Awake() {
		Application.backgroundLoadingPriority = ThreadPriority.High;

		ClusterObject.SpawnNewCluster += SpawnNextCluster;
        ClusterSequence.RegisterSequence += RegisterSequence;
	}
	
	public void InitRequired() {

		useTutorials = ResourceLoader.Instance.CachedGameplayVars.tutorials;
        visibleClusters = new List<ClusterObject>();
		cachedSequences = new Dictionary<string, ClusterSequence>();
		loaded_sequences = new List<ClusterSequence>();

		// Prepare the scenes - load them in order
		var startLoad = new List<string>();
		// Takes a copy because LoadSequence empties the list it is given, and startingPackages
		// must survive for RestartLevel.
		for(int i = 0; i < startingPackages.Count; i++)
		{
			startLoad.Add(startingPackages[i]);
		}

		// With no starting packages, OnInitalPackagesLoaded never fires and no level is built.
		if(startLoad.Count > 0)
			StartCoroutine(LoadSequence(startLoad));
		
	}

	//called when someone dies or restarts
	public void RestartLevel(){

		if(ResourceLoader.Instance.TransientData.playerControllerScript)
		{
			ResourceLoader.Instance.TransientData.playerControllerScript.MoveTo(Vector3.zero);
		}
		// The order matters. Visible clusters and cached sequences are destroyed before
		// InitRequired replaces the dictionary and lists and starts loading again.
		RemoveAllVisible();
		ReleaseCachedAssets();
		InitRequired();
	}


	// Recursively load and cache all required levels
	private IEnumerator LoadSequence(List<string> packages)
	{
		bInitalLoad = true;
		if(packages.Count > 0)
		{
			var level_id = packages[0];
			packages.RemoveAt(0);
			yield return StartCoroutine(LoadSequence(level_id));
			// This is not yielded: each package's load starts the next in a fresh coroutine. With
			// ["A", "B"], A loads, then B, then the flag clears and the event fires.
			StartCoroutine(LoadSequence(packages));
		}else{
			bInitalLoad = false;
			OnInitalPackagesLoaded();
		}
	}

	// Load a single level and add it to the cachedSequences dictionary
	private IEnumerator LoadSequence(string level_id)
	{
		// Any existing key, even a null placeholder, skips loading, so a package is never loaded
		// twice.
		if(!cachedSequences.ContainsKey(level_id))
		{
			//add the packagename and initally associate no ClusterSequence object to show we are loading it
			 cachedSequences.Add(level_id, null);
                        
             yield return Application.LoadLevelAdditiveAsync(level_id);

		}	
	}

	// Setup and create the first list of clusters - this will be called once all initial packages have been loaded
	public void SetupLevel()
	{
		StartCoroutine(CreateStartingClusters());
	}

	// Create the first set of clusters
	private IEnumerator CreateStartingClusters()
	{
		
		//use the first loaded sequence for tutorials, otherwise the last one, as our starting point
		currentSequence = loaded_sequences[useTutorials ? 0 : loaded_sequences.Count - 1];
		
		// Outside level "1" the last loaded sequence is used, even with tutorials on.
		if(ResourceLoader.Instance.TransientData.GameLevel != "1")
		{
			currentSequence = loaded_sequences[loaded_sequences.Count - 1];
		}
		
		//we dont need these anymore
		loaded_sequences.Clear();

		lastCluster = currentSequence.NextCluster();

		// Start sequence has returned with no clusters, so lets re-run and find another from the next options.
		if(currentSequence.availableClusters == 0)
		{
			
			if(!cachedSequences.ContainsKey(currentSequence.nextSequence)){
				yield return StartCoroutine(LoadSequence(currentSequence.nextSequence));
			}
			currentSequence = cachedSequences[currentSequence.nextSequence];
		}

		//track our starting cluster for later use setting the initial player pos
		startingCluster = lastCluster;
	
		//reset the cluster and add it to the visible stack
		PrepareCluster(lastCluster);
		visibleClusters.Add(lastCluster);
		
		//we want to create a set amount of clusters to start
		var startCount = startingTiles;
		
		//loop through and add them
		for(var i = 0; i < startCount; i ++)
		{
			yield return StartCoroutine(SpawnClusterCoroutine());
		}

		// Zeroed after the starting spawns, each of which raised OnClusterSpawned, so only
		// clusters spawned during play are counted.
		totalClustersSpawned = 0;
		StartingSequencesBuilt();

	}
	
	
	// Spawn a new cluster - called by event dispatching to keep the flow of everything within the event stack
	private void SpawnNextCluster()
	{		
		StartCoroutine(SpawnClusterCoroutine());
	}

	// Spawn a new cluster from the current sequence
	private IEnumerator SpawnClusterCoroutine()
	{

		// No items available in the sequence - find the next one in our list and continue from there
		if(currentSequence.availableClusters == 0)
		{
			string next = currentSequence.nextSequence;
			// A null entry means the load is still running.
			if(cachedSequences.ContainsKey(next) && cachedSequences[next] != null){
				currentSequence = cachedSequences[next];
				currentSequence.ResetClusterSequence();
				
			}else{
				// Load it, or wait while an earlier spawn still loads it
				yield return StartCoroutine(LoadSequence(next));
				while(cachedSequences[next] == null) yield return null;
				currentSequence = cachedSequences[next];
			}
            

        }
		
		// Move to next sequence lists
		_tmpClusterA = currentSequence.NextCluster();

		PrepareCluster(_tmpClusterA);

		// Needed to make sure both starting pos are same
		AlignClusters(lastCluster, _tmpClusterA);

		// Remove stale cluster pieces
		RemoveStaleClusters();
		
		// Add to the visible stack
		visibleClusters.Add(_tmpClusterA);
		lastCluster = _tmpClusterA;

		OnClusterSpawned();

	}

	// Activate the cluster, reset values
	void PrepareCluster(ClusterObject cluster)
	{
		cluster.gameObject.SetActive(true);
		cluster.ResetClusterObject();
	}
	
	// Move the new cluster into place
	void AlignClusters(ClusterObject clusterA, ClusterObject clusterB)
	{
		var offset = Vector3.zero;


		if(ResourceLoader.Instance.TransientData.cameraMode != CameraMode.REVERSED && playerTransform != null)
		{
			var playerOffset = playerTransform.position - clusterA.gameObject.transform.position;
			// Snaps the player's sideways offset to 20-unit steps: 27 units off gives 20, and 9
			// gives 0.
			offset.x = (Mathf.Round(playerOffset.x / 20f)) * 20f;
		}
	
		// Built from clusterA.startPosition, its uncurved place, so the y shift from
		// AdjustClustersToCurve does not carry into the new cluster.
		clusterB.gameObject.transform.position = clusterA.startPosition;
		clusterB.gameObject.transform.position += clusterA.connectorOut.localPosition - clusterB.connectorIn.localPosition + offset;
		
		var rounder = clusterB.gameObject.transform.position;
		// Keeps positions in whole units so rounding error cannot build up along the chain.
		rounder.x = Mathf.Round(rounder.x);
		rounder.y = Mathf.Round(rounder.y);
		rounder.z = Mathf.Round(rounder.z);
		
		clusterB.gameObject.transform.position = rounder;
		// This is the base that AdjustClustersToCurve offsets from each frame.
		clusterB.startPosition = clusterB.gameObject.transform.position;

	}
	
	// Align the visible clusters to the curve if set
	void AdjustClustersToCurve()
	{
		if(playerTransform != null)
		{
			var playerPos = playerTransform.position;

			for(int i = 0; i < visibleClusters.Count; i ++)
			{
				_tmpAlignCluster = visibleClusters[i];
				var connector = _tmpAlignCluster.gameObject.transform.position + _tmpAlignCluster.connectorIn.localPosition;
				float time = 0f, offset = 15f;
				var dist = connector.z - playerPos.z;
				var pos = _tmpAlignCluster.startPosition;
				
				// Within 15 units ahead, the cluster sits at its base. Further out, y = base −
				// curveOffset × (1 − curve((dist − 15) / 50)), so at dist 65 with curve(1) = 1 it
				// is back at its base.
				if(dist > offset)
				{
					time = curve.Evaluate((dist-offset)/50f);
					pos.y -= curveOffset;
					pos.y += curveOffset * time;
				}
				
				_tmpAlignCluster.gameObject.transform.position = pos;
			}
		}
	}

	void RemoveStaleClusters()
	{
		// Remove the oldest cluster & stop tracking it
		if(visibleClusters.Count > maxVisibleTiles)
		{
			Destroy(visibleClusters[0].gameObject);
			visibleClusters.RemoveAt(0);
		}
	}


	//only removes the visible clusters used in the restartlevel function
	public void RemoveAllVisible(){
		if(visibleClusters != null){

			for(int i = 0; i < visibleClusters.Count; i ++)
			{
				Destroy(visibleClusters[i].gameObject);
			}
			visibleClusters.Clear();
		}
		
	}

	// Release assets of levels that are no longer used
	void ReleaseUnusedAssets()
	{
		var clearItems = new List<string>();

		foreach(KeyValuePair	<string, ClusterSequence> cs in cachedSequences)
		{
			if(cs.Value != null && cs.Value.availableClusters == 0)
			{
				clearItems.Add(cs.Key);
				Destroy(cs.Value.gameObject);
			}
		}
		
		foreach(string s in clearItems)
		{
			cachedSequences.Remove(s);
		}
	}

	// Remove all loaded levels and clories
	// Active gameobjects will be abruptly removed - only clear before game starts
	void ReleaseCachedAssets()
	{
		if(cachedSequences != null){
			foreach(KeyValuePair<string, ClusterSequence> cs in cachedSequences)
			{
				if(cs.Value != null)
				{
					Destroy(cs.Value.gameObject);
				}
			}
			cachedSequences.Clear();
		}
	}

	// Align to the curve unless the curve is ignored
	void LateUpdate()
	{
		if(ignoreCurve) return;
		
		AdjustClustersToCurve();
	}


	// Find the spawn point for the player
	public Vector3 SpawnPosition()
	{
		// Valid only after CreateStartingClusters has set startingCluster. Without a spawn point,
		// the player starts 2 units up.
		if(startingCluster.playerSpawn != null)
			return startingCluster.playerSpawn.position;
		
		return Vector3.up * 2f;
	}


	void OnDestroy()
	{
		ClusterObject.SpawnNewCluster -= SpawnNextCluster;
		ClusterSequence.RegisterSequence -= RegisterSequence;
	}
	
}
