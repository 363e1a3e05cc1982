/*
 * Compares the names of colliders entering and leaving this trigger against FallTrigger and
 * JumpTrigger.
 */
using UnityEngine;

public class AnimTriggers : MonoBehaviour 
{
    void Start()
    {
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "FallTrigger")
        {
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.name == "JumpTrigger")
        {
        }
    }
}
