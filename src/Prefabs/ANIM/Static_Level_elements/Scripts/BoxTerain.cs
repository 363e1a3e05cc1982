/*
 * Destroys every MeshCollider on this object and its active children when it wakes.
 */
using UnityEngine;

public class BoxTerain : MonoBehaviour
{
    public Collider[] ignore;

    void Awake()
    {
        MeshCollider[] cols = GetComponentsInChildren<MeshCollider>();

        foreach (MeshCollider col in cols)
        {
            Destroy(col);
        }
    }
}
