/*
 * Armour attachment added to a player object: on Start it plays the armour sound, creates the
 * armour prefab as a child, switches the head style to the armour type and sets the darkest tint.
 * PulseMaterial can be called afterwards to brighten the tint, and Detach undoes the setup by
 * restoring the default head and destroying both the prefab instance and this component.
 */
using UnityEngine;

public class MartianAmorAttachment : AbstractAttachment
{
    public GameObject attachment;
    GusHeadStyle headStyle;

    Color startColor = new Color(0.35f, 0.35f, 0.35f);
    Color endColor = new Color(0.01f, 0.01f, 0.01f);

    void Start()
    {
        AudioSource.PlayClipAtPoint(MonoSingleton<DynamicSounds>.Instance.armourEffect, Vector3.zero);
        attachment            = Instantiate(DynamicPickupPrefabs.Instance.attachment_armor) as GameObject;
        attachment.transform.parent = transform;
        // Places the armour 0.75 units above the parent's origin, in the parent's local space.
        attachment.transform.localPosition = Vector3.up * 0.75f;
        
        headStyle = GetComponent<GusHeadStyle>();

        headStyle.ChangeHeadType(GusHeadType.ARMOR);
        PulseMaterial(0);
    }

    public void PulseMaterial(float lerpValue)
    {
        // A lerpValue of 0 gives endColor and 1 gives startColor; 0.5 gives a grey of about 0.18
        // on each channel.
        Color nColor = Color.Lerp(endColor, startColor, lerpValue);

        if (attachment != null)
        {
            attachment.renderer.material.SetColor("_TintColor", nColor);
        }
    }

    public override void Detach()
    {
        headStyle.ShowDefault();

        Destroy(attachment);
        Destroy(this);
    }
}
