/*
 * Stands in for a real store during development. Connecting opens it at once, a purchase completes
 * immediately at its listed cost in CAD, and a restore reports completion after a three-second
 * coroutine wait.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class DeveloperStore : IAStore
{
	public override void ConnectToStore(string[] expectedProducts)
	{
        OpenStore();
        SendUpdateContinueDialogEvent("Open for business", "Press continue to go to the Developer Store.");
	}
	
	public override void Purchase(StorePurchase storeItem)
	{
        Debug.Log("DevStore Purchase for " + storeItem.itemIndex );

        CompleteTransaction(storeItem.itemIndex, storeItem.itemCost.ToString(), "CAD", "DeveloperStore");
        SendUpdateContinueDialogEvent("Purchase completed", "You purchased " + storeItem.itemName + ".");

        // Only the non-consumable item turns on doubleRations; other items just complete the
        // transaction.
        if( storeItem.itemIndex == nonConsumableItemID)
        {
            ResourceLoader.Instance.CachedGameplayVars.doubleRations = true;
        }
	}
	
	public override void RestorePurchases()
	{
        SendUpdateStorePromptEvent("Restoring Purchases", "Please wait. Checking purchases made with your account.");
        // The wait runs as a coroutine on this component, so the restore completes only if the
        // object stays active for the three seconds.
        StartCoroutine(WaitForRestore(3));   
	}
    
    IEnumerator WaitForRestore(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        RestoreFinished();
    }


    public void RestoreFinished()
    {
        Debug.Log("RestoreFinished ");
        SendRestoreCompleteEvent();   
    }
}
