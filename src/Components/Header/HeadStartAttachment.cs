/*
 * Spawns an armor attachment parented one unit above the player and tints it grey through
 * PulseMaterial. Detach destroys the attachment, the owning compass component and this component.
 */
using UnityEngine;

public class HeadStartAttachment : MonoBehaviour
{
    GameObject attachment;
    public MutatorCompass owner;

    Color startColor = Color.grey;
    Color endColor = new Color(0.1f, 0.1f, 0.1f);

    void Start()
    {
        attachment = Instantiate(DynamicPickupPrefabs.Instance.attachment_armor) as GameObject;
        attachment.transform.parent = ResourceLoader.Instance.TransientData.playerControllerScript.gameObject.transform;
        attachment.transform.localPosition = Vector3.up;

        
        
        PulseMaterial(1);
    }

    public void PulseMaterial(float lerpValue)
    {
        // A lerpValue of 1 gives startColor (grey) and 0 gives endColor (near black); Start passes
        // 1.
        Color nColor = Color.Lerp(endColor, startColor, lerpValue);

        if (attachment != null)
        {
            attachment.renderer.material.SetColor("_TintColor", nColor);
        }
    }

    public void Detach()
    {
        Destroy(attachment);

        if (owner)
            Destroy(owner);

        Destroy(this);
    }
}
