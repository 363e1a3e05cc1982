/// <summary>
/// Registers this trigger pickup with the MutatorPowerupSpawner singleton while the object is
/// enabled and unregisters it when disabled. When a collider tagged Player enters the trigger, it
/// reports the pickup to the spawner as collected.
/// </summary>
[System.Serializable]
public class PowerupPickup : UnityEngine.MonoBehaviour
{
    public GameItemType pickupType;
    public bool showTutorialMessage;


    void OnEnable()
    {
        // If the spawner is not ready when this enables, the pickup is only logged, and nothing in
        // this class registers it later.
        if(MutatorPowerupSpawner.Instance != null)
        {
            MutatorPowerupSpawner.Instance.RegisterPowerup(this);
        }
        else
        {
            UnityEngine.Debug.Log("MutatorPowerupSpawner not ready");
        }

    }

    void OnDisable()
    {
        if(MutatorPowerupSpawner.Instance != null)
        {
            MutatorPowerupSpawner.Instance.UnRegisterPowerup(this);
        }
        else
        {
            UnityEngine.Debug.Log("MutatorPowerupSpawner not ready");
        }

    }

    void OnTriggerEnter(UnityEngine.Collider other)
    {
        if(other.tag == "Player")
        {
            MutatorPowerupSpawner.Instance.OnPowerupCollected(this);
        }
    }
}
