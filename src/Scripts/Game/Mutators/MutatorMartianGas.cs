using UnityEngine;

public class MutatorMartianGas : MonoBehaviour {

	public GameObject martian_gas;
	public MartianGasEmitter gas;
	
	
	public float debugRange = 40f;
	
	// Use this for initialization
	void Start () {
		
		
		GameObject obj = Instantiate(martian_gas) as GameObject;
		obj.transform.parent = this.transform;
		gas = obj.GetComponent<MartianGasEmitter>();
		
		if (QualityTest.IsSlowDevice())
		{
			Destroy(obj);
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
		if (MonoSingleton<ResourceLoader>.Instance.TransientData.playerControllerScript != null)
		{	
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
