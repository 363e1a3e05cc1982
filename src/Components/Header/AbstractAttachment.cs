/*
 * Base component with a Detach that does nothing, for subclasses to override.
 */
using UnityEngine;

public class AbstractAttachment : MonoBehaviour
{
    public virtual void Detach()
    {
    }
}
