/*
 * Spawns the gas emitter prefab as a child and keeps this object a fixed distance ahead of the
 * player each frame. On slow devices the spawned object is destroyed right away, and destroying
 * this object also destroys the emitter.
 */
using UnityEngine;

public class MutatorMartianGas : MonoBehaviour {

	public GameObject martian_gas;
	public MartianGasEmitter gas;
	
	
	public float debugRange = 40f;
	
	// Use this for initialization
	void Start () {
		
		
		GameObject gasObject = Instantiate(martian_gas) as GameObject;
		gasObject.transform.parent = this.transform;
		gas = gasObject.GetComponent<MartianGasEmitter>();
		
		if (QualityTest.IsSlowDevice())
		{
			Destroy(gasObject);
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
		if (MonoSingleton<ResourceLoader>.Instance.TransientData.playerControllerScript != null)
		{	
			// Places the gas debugRange units, 40 by default, along world forward from the player.
			transform.position = MonoSingleton<ResourceLoader>.Instance.TransientData.playerControllerScript.transform.position + Vector3.forward * debugRange;
		}
	}
	
	void OnDestroy()
	{
		if (gas != null)
		{
			Destroy(gas.gameObject);
		}
	}
}
