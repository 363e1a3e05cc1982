/*
 * Builds the store screen: a StoreController on an inactive root, with tab buttons, three tabs,
 * item-view prefabs and three pop-up windows. Assets runs first, so the ItemMeshes and UniformRefs
 * singletons hold named prefabs and materials before any view needs them. Upgrades and uniforms
 * each get a spawner on a draggable grid inside their tab, fed with a view prefab. The purchases
 * tab keeps its grid and view on the controller. Tab buttons and pop-ups send their messages to
 * objects built here.
 */
using System;
using System.Reflection;
using UnityEngine;

// The store screen: StoreController at the root of Store / tab / grid / item view, its view prefabs, currency display and pop-ups.
// Built inactive (opening it fires OnStoreOpenedEvent); the menu passes its MenuController, the run's screens pass null.
public static class StoreScreen
{
	/// <summary>
	/// Size of each item view's BoxCollider: 600 wide, 185 high, 1 deep.
	/// </summary>
	static readonly Vector3 Row = new Vector3(600f, 185f, 1f);

	public static GameObject Build(Transform parent, MenuController menu = null)
	{
		Assets();
		GameObject root = new GameObject("StoreScreen");
		// The root is made inactive before it is parented, so it stays hidden until the store is
		// opened.
		root.SetActive(false);
		root.transform.parent = parent;
		StoreController store = root.AddComponent<StoreController>();
		// This is null when the store is built for a run's screens rather than for the menu.
		store.menuController = menu;
		store.upgradeSFX = Make.Clip("snd_upgrade_purchased");
		store.currencyDisplay = GameEndlessScene.Currency(root, "CurrencyDisplay");
		Make.Button(root, "TabPurchases", root, "ShowIAPurchases", "PURCHASES");
		Make.Button(root, "TabUpgrades", root, "OnButtonStoreUpgrades", "UPGRADES");
		Make.Button(root, "TabUniforms", root, "OnButtonStoreUniforms", "UNIFORMS");
		Make.Button(root, "Restore", root, "OnButtonRestore", "RESTORE PURCHASES");
		Make.Button(root, "StoreClose", root, "OnButtonClose", "CLOSE");
		store.purchasesTab = Make.Child(root, "PurchasesTab");
		store.purchasesGrid = Make.Add<UIDraggablePanel>(store.purchasesTab, "PurchasesGrid").transform;
		store.purchaseView = PurchaseView();
		// Tab<T> puts the spawner on the grid, so the tab object is the grid's parent.
		StoreSpawnerUpdgrades upgrades = Tab<StoreSpawnerUpdgrades>(root, "Upgrades");
		upgrades.itemView = UpgradeView();
		store.upgradesTab = upgrades.transform.parent.gameObject;
		StoreSpawnerUniforms uniforms = Tab<StoreSpawnerUniforms>(root, "Uniforms");
		uniforms.itemView = UniformView();
		store.uniformsTab = uniforms.transform.parent.gameObject;
		// Purchases and uniforms start inactive, so the upgrades tab is the one left active.
		store.purchasesTab.SetActive(false);
		store.uniformsTab.SetActive(false);
		// The general message window starts with empty title and text. The two shortage windows
		// carry fixed text and are kept as GameObjects.
		store.messageWindow = Window(root, "MessageWindow", "", "");
		store.notEnoughRC = Window(root, "NotEnoughRC", "NOT ENOUGH RATION CARDS", "Earn more in battle or get some in the store.").gameObject;
		store.notEnoughLM = Window(root, "NotEnoughLM", "NOT ENOUGH VICTISITE", "Earn more in battle or get some in the store.").gameObject;
		return root;
	}

	// ItemMeshes' and UniformRefs' named placeholders, when nothing filled them yet.
	public static void Assets()
	{
		ItemMeshes meshes = MonoSingleton<ItemMeshes>.Instance;
		// NOITEM is the check: if it is already set, none of these prefabs are made again, so
		// repeated calls do nothing here.
		if (meshes.NOITEM == null) {
			// GetFields() gives the public fields, and only those typed GameObject are set; for
			// example, the NOITEM field gets the prefab mesh_noitem. The array fields are filled
			// below.
			foreach (FieldInfo f in typeof(ItemMeshes).GetFields())
				if (f.FieldType == typeof(GameObject))
					f.SetValue(meshes, Engine.NewPrefab("mesh_" + f.Name.ToLower()));
			// Meshes("mesh_rations", 6) gives mesh_rations_0 up to mesh_rations_5; victisite gets
			// 5 and combopack 2.
			meshes.RATIONS = Meshes("mesh_rations", 6);
			meshes.VICTISITE = Meshes("mesh_victisite", 5);
			meshes.COMBOPACK = Meshes("mesh_combopack", 2);
		}
		UniformRefs refs = MonoSingleton<UniformRefs>.Instance;
		if (refs.uniformMaterials == null || refs.uniformMaterials.Length == 0)
			refs.uniformMaterials = Array.ConvertAll(Enum.GetNames(typeof(UniformType)), n => new Material { name = "mat_uniform_" + n.ToLower() });
	}

	static GameObject[] Meshes(string name, int count)
	{
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++)
			list[i] = Engine.NewPrefab(name + "_" + i);
		return list;
	}

	// <name>Tab / <name>Grid with its draggable panel and spawner T.
	static T Tab<T>(GameObject root, string name) where T : Component
	{
		// For the name "Upgrades", this makes the child UpgradesTab and under it UpgradesGrid,
		// which holds the draggable panel and T.
		return Make.Add<UIDraggablePanel>(Make.Child(root, name + "Tab"), name + "Grid").gameObject.AddComponent<T>();
	}

	// A pop-up whose OK button closes it (MessageWindow.Close); built hidden.
	static MessageWindow Window(GameObject root, string name, string title, string text)
	{
		MessageWindow window = Make.Add<MessageWindow>(root, name);
		window.title = Make.Label(window.gameObject, "Title", title);
		window.description = Make.Label(window.gameObject, "Description", text);
		// The OK button is named after the window, for example NotEnoughRCOK, and sends Close to
		// the window itself.
		window.button = Make.Button(window.gameObject, name + "OK", window.gameObject, "Close", "OK").gameObject;
		window.gameObject.SetActive(false);
		return window;
	}

	// An item view prefab (its name is set per item by the spawner): a row-sized BoxCollider and a T.
	static T View<T>(string name) where T : Component
	{
		GameObject view = Engine.NewPrefab(name);
		view.AddComponent<BoxCollider>().size = Row;
		return view.AddComponent<T>();
	}

	static GameObject PurchaseView()
	{
		StoreViewPurchase v = View<StoreViewPurchase>("PurchaseView");
		GameObject view = v.gameObject;
		// Every part is a child of the view prefab, and Buy sends OnButtonBuy to the view.
		v.itemSprite = Make.Sprite(view, "Icon", "");
		v.thisName = Make.Label(view, "Name", "");
		v.thisDesc = Make.Label(view, "Description", "");
		v.thisCost = Make.Label(view, "Price", "");
		v.saleBanner = Make.Sprite(view, "SaleBanner", "sale_banner").gameObject;
		v.bigSaleLabel = Make.Label(view, "BigSale", "");
		v.smallSaleLabel = Make.Label(view, "SmallSale", "");
		v.buyButton = Make.Button(view, "Buy", view, "OnButtonBuy", "BUY").gameObject;
		return view;
	}

	// Buy hides itself and uncovers Yes / No (with the level blocks); Yes also restores Buy (OnButtonNo) before it buys.
	static GameObject UpgradeView()
	{
		StoreViewUpgrade v = View<StoreViewUpgrade>("UpgradeView");
		GameObject view = v.gameObject;
		v.itemSprite = Make.Sprite(view, "Icon", "");
		v.thisName = Make.Label(view, "Name", "");
		v.thisDesc = Make.Label(view, "Description", "");
		v.thisCost = Make.Label(view, "Cost", "");
		v.thisLevel = Make.Label(view, "Level", "LEVEL");
		GameObject blocks = Make.Child(view, "Upgrade");
		v.upgradeBlocks = new UISprite[5];
		for (int i = 0; i < 5; i++)
			v.upgradeBlocks[i] = Make.Sprite(blocks, "Block" + (i + 1), "icon_upgradeblock");
		// Buy has a null target, so its OnButtonBuy goes to the Buy object itself.
		v.buyButton = Make.Button(view, "Buy", null, "OnButtonBuy", "BUY").gameObject;
		// Yes carries two UIButtonMessage components, both aimed at the view. The one from
		// Make.Button sends OnButtonNo, and the one added here sends OnButtonYes.
		UIButtonMessage yes = Make.Button(blocks, "Yes", view, "OnButtonNo", "YES").gameObject.AddComponent<UIButtonMessage>();
		yes.target = view;
		yes.functionName = "OnButtonYes";
		Make.Button(blocks, "No", view, "OnButtonNo", "NO");
		return view;
	}

	static GameObject UniformView()
	{
		StoreViewUniform v = View<StoreViewUniform>("UniformView");
		GameObject view = v.gameObject;
		v.torso = Make.Add<MeshRenderer>(view, "Torso").gameObject;
		v.thisName = Make.Label(view, "Name", "");
		v.thisDesc = Make.Label(view, "Description", "");
		GameObject rank = Make.Child(view, "Rank");
		// The Rank group holds the rank name and three rankBar icons. The Unlock group repeats
		// them with its own fields (RankDesc2, icon11 to icon33) and adds the unlock text and the
		// cost.
		v.RankDesc1 = Make.Label(rank, "RankName", "");
		v.icon1 = Make.Sprite(rank, "Icon1", "rankBar");
		v.icon2 = Make.Sprite(rank, "Icon2", "rankBar");
		v.icon3 = Make.Sprite(rank, "Icon3", "rankBar");
		GameObject unlock = Make.Child(view, "Unlock");
		v.UnlockDesc = Make.Label(unlock, "UnlockDesc", "");
		v.RankDesc2 = Make.Label(unlock, "RankName", "");
		v.icon11 = Make.Sprite(unlock, "Icon1", "rankBar");
		v.icon22 = Make.Sprite(unlock, "Icon2", "rankBar");
		v.icon33 = Make.Sprite(unlock, "Icon3", "rankBar");
		v.thisCost = Make.Label(unlock, "Cost", "");
		// Buy and Equip send their messages to the view. EQUIPPED is a plain label kept as a
		// GameObject.
		v.buyButton = Make.Button(view, "Buy", view, "OnButtonPurchase", "BUY").gameObject;
		v.equipButton = Make.Button(view, "Equip", view, "OnButtonEquip", "EQUIP").gameObject;
		v.equippedLabel = Make.Label(view, "Equipped", "EQUIPPED").gameObject;
		return view;
	}
}
