/*
 * Holds references to pickup objects and the matching attachment objects, shared through one
 * singleton instance so other code can reach them.
 */
using UnityEngine;

public class DynamicPickupPrefabs : MonoSingleton<DynamicPickupPrefabs> {
	
	public GameObject pickup_Armor;
	public GameObject pickup_Helm;
	public GameObject pickup_Compass;
	public GameObject pickup_RationCard;
	public GameObject pickup_LivingMetal;

	/// <summary>
	/// Attachment objects, kept apart from the pickups above; the helmet has both forward and
	/// reverse variants.
	/// </summary>
	public GameObject attachment_armor;
	public GameObject attachment_helmet_forward;
	public GameObject attachment_helmet_reverse;
	public GameObject attachment_compass;
	public GameObject attachment_fieldguide;
	
	
	protected override void Init () { }
}
