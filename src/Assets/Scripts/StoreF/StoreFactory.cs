/*
 * On singleton init, copies the cached purchases sorted by displayOrder. It then adds the
 * developer store in the editor, the Amazon store when analytics names Amazon, and the Apple one
 * otherwise, and connects that store with every purchase's SKU.
 */
using System.Linq;
using UnityEngine;

public class StoreFactory : MonoSingleton<StoreFactory>
{
	public StorePurchases products;
	public IAStore store;

	protected override void Init()
	{
		products = new StorePurchases();
		products.purchases.AddRange(MonoSingleton<ResourceLoader>.Instance.CachedStorePurchases.purchases.OrderBy(p => p.displayOrder));

		if(Application.isEditor)
		{
			store = gameObject.AddComponent<DeveloperStore>();
		}
		else if(AnalyticsManager.Instance.AppStore == AppStoresEnum.amazon)
		{
			store = gameObject.AddComponent<AmazonStore>();
		}
		else
		{
			store = gameObject.AddComponent<AppleStore>();
		}

		store.ConnectToStore(products.purchases.Select(p => p.itemIndex).ToArray());
	}
}
