/*
 * Plays the store through the Menu scene: purchases with paid, unpaid and restored receipts, the
 * editor's developer store, upgrades bought with ration cards, and uniforms bought with Living
 * Metal. Menu trims the static store handlers, resets the engine, boots on a fresh prefs file and
 * passes the control selection. Each test then opens the store and works its rows through Row
 * paths. The asserts read the vars, the labels under Menu/StoreScreen, the saved PlayerPrefs
 * strings and the calls logged by the Amazon and Flurry libraries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 4's store jobs, through the host's Menu scene and its store screen, and the rules they rest on.
public class StoreTests
{
	/// <summary>
	/// The sku of the Ration Doubler row, which sets doubleRations when bought or restored.
	/// </summary>
	const string Doubler = "com.alsadex.mw.0013";

	static PersistentGameVars Vars { get { return ResourceLoader.Instance.CachedGameplayVars; } }

	// Static store state outlives Engine.Reset: each event keeps only its own no-op, so earlier tests' objects hear nothing.
	internal static void Isolate()
	{
		// For each listed type, every static delegate field is cut to the first handler whose
		// method is declared in a type nested inside that type, or to null if there is none. This
		// drops handlers added by objects from earlier tests.
		foreach (Type t in new[] { typeof(IAStore), typeof(StoreController), typeof(StoreViewUniform), typeof(StoreViewUpgrade), typeof(ResourceLoader), typeof(AmazonIAPManager) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.GetValue(null) is Delegate d)
					f.SetValue(null, d.GetInvocationList().FirstOrDefault(x => x.Method.DeclaringType.DeclaringType == t));
		// These flags are static too, and resetting them starts each test outside the store and
		// not in the editor.
		IAStore.storeOpen = false;
		Application.isEditor = false;
	}

	static Player Menu()
	{
		// Isolate runs before the reset and the boot, so the new objects add their handlers after
		// the trim.
		Isolate();
		Engine.Reset();
		Player player = new Player(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "prefs.txt"));
		player.Wait(3f);
		// Continue closes the control selection that a new install opens on.
		player.Run("click Continue");
		return player;
	}

	/// <summary>
	/// Row("Upgrades", "Upgrade0000") gives Menu/StoreScreen/UpgradesTab/UpgradesGrid/Upgrade0000/,
	/// with a trailing slash for appending child names.
	/// </summary>
	static string Row(string tab, string name) { return "Menu/StoreScreen/" + tab + "Tab/" + tab + "Grid/" + name + "/"; }

	static bool Shown(string path) { return GameObject.Find(path) != null; }

	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	static string[] Rows(string tab)
	{
		// Row with an empty name, minus its trailing slash, is the grid itself, and its children's
		// names come back in order.
		Transform grid = GameObject.Find(Row(tab, "").TrimEnd('/')).transform;
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).name).ToArray();
	}

	internal static string Logged(Action act)
	{
		// Console output is captured for the action, and the old writer is restored in finally
		// even if the action throws.
		TextWriter was = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { act(); } finally { Console.SetOut(was); }
		return log.ToString();
	}

	// Clicks Buy without a frame, so that the test's own call can pay before the stand-in answers unpaid.
	static void Pay(Player player, string sku)
	{
		GameObject.Find(Row("Purchases", sku) + "Buy").SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		AmazonIAPManager.RaisePurchaseSuccessful(new AmazonReceipt { sku = sku });
		player.Wait(1f);
	}

	[Fact]
	public void PurchasesListEveryProductAnUnpaidBuyFailsAndCreditsNothingAndTheRestoreFindsNothingOwned()
	{
		Player player = Menu();
		player.Run("click Store");
		// Rows must follow displayOrder, and each shows its name, description and price, plus the
		// big sale label and banner only when on sale.
		List<StorePurchase> products = ResourceLoader.Instance.CachedStorePurchases.purchases.OrderBy(p => p.displayOrder).ToList();
		Assert.Equal(products.Select(p => p.itemIndex), Rows("Purchases"));
		foreach (StorePurchase p in products) {
			string row = Row("Purchases", p.itemIndex);
			Assert.Equal(p.itemName, Text(row + "Name"));
			Assert.Equal(p.itemDesc, Text(row + "Description"));
			Assert.Equal(p.formattedPrice, Text(row + "Price"));
			Assert.Equal(p.onSale, Shown(row + "BigSale") && Text(row + "BigSale") == p.bigSaleLabel && Shown(row + "SaleBanner"));
		}
		Assert.True(Shown(Row("Purchases", "com.alsadex.mw.0000") + "mesh_rations_0(Clone)"));

		int rc = Vars.RationCards, lm = Vars.LivingMetal;
		// A real Buy click sends a purchase request that is never paid, so the store logs a
		// failure, credits nothing and leaves checkForPurchases set.
		string log = Logged(() => { player.Run("click " + Row("Purchases", "com.alsadex.mw.0011") + "Buy"); player.Wait(1f); });
		Assert.Contains("initiatePurchaseRequest com.alsadex.mw.0011", AmazonIAP.Calls.Last());
		Assert.Contains("Transaction Failed", log);
		Assert.Equal(rc, Vars.RationCards);
		Assert.Equal(lm, Vars.LivingMetal);
		Assert.Equal(rc.ToString("N0"), Text("Menu/StoreScreen/CurrencyDisplay/RC"));
		Assert.True(ResourceLoader.Instance.TransientData.checkForPurchases);
		Assert.False(Vars.doubleRations);
	}

	[Fact]
	public void APaidPurchaseCreditsOnceSavesShowsAndLogs()
	{
		Player player = Menu();
		player.Run("click Store");
		int rc = Vars.RationCards, lm = Vars.LivingMetal;
		// Pack 0011 credits 3000 ration cards and 15 Living Metal, saves them, and shows RC with
		// separators and LM plain.
		string log = Logged(() => { Pay(player, "com.alsadex.mw.0011"); player.Wait(1f); });
		Assert.DoesNotContain("Transaction Failed", log);
		Assert.Equal(rc + 3000, Vars.RationCards);
		Assert.Equal(lm + 15, Vars.LivingMetal);
		Assert.Contains("<RationCards>" + (rc + 3000) + "</RationCards>", PlayerPrefs.GetString("mw_persist"));
		Assert.Equal((rc + 3000).ToString("N0"), Text("Menu/StoreScreen/CurrencyDisplay/RC"));
		Assert.Equal((lm + 15).ToString(), Text("Menu/StoreScreen/CurrencyDisplay/LM"));
		Assert.Contains(FlurryAndroid.Calls, c => c.StartsWith("logEvent IAP.Buy_In") && c.Contains("item=com.alsadex.mw.0011"));
	}

	[Fact]
	public void TheDoublerIsMarkedPurchasedWhenBoughtAndWhenAmazonReportsItsReceipt()
	{
		Player player = Menu();
		player.Run("click Store");
		// Buying the doubler renames its row as purchased and hides its Buy button.
		Pay(player, Doubler);
		Assert.True(Vars.doubleRations);
		Assert.Equal("Ration Doubler (Purchased)", Text(Row("Purchases", Doubler) + "Name"));
		Assert.False(Shown(Row("Purchases", Doubler) + "Buy"));

		// A new boot on a new prefs file starts without the doubler; a restore report listing its
		// receipt sets the flag, saves it and shows Purchase Completed.
		player = Menu();
		player.Run("click Store");
		Assert.False(Vars.doubleRations);
		AmazonIAPManager.RaisePurchaseUpdatesRequestSuccessful(new List<string>(), new List<AmazonReceipt> { new AmazonReceipt { sku = Doubler } });
		Assert.True(Vars.doubleRations);
		Assert.Contains("<doubleRations>true</doubleRations>", PlayerPrefs.GetString("mw_persist"));
		Assert.Equal("Ration Doubler (Purchased)", Text(Row("Purchases", Doubler) + "Name"));
		Assert.Equal("Purchase Completed", Text("Menu/StoreScreen/MessageWindow/Title"));
	}

	[Fact]
	public void InTheEditorTheDeveloperStoreCompletesPurchasesAndRestoresAfterThreeSeconds()
	{
		Player player = Menu();
		// In the editor the store completes purchases itself, so the first pack credits its 1000
		// at once.
		Application.isEditor = true;
		try {
			player.Run("click Store");
			Assert.Equal("Open for business", Text("Menu/StoreScreen/MessageWindow/Title"));
			int rc = Vars.RationCards;
			player.Run("click " + Row("Purchases", "com.alsadex.mw.0000") + "Buy");
			Assert.Equal(rc + 1000, Vars.RationCards);
			Assert.Equal("Purchase completed", Text("Menu/StoreScreen/MessageWindow/Title"));

			Vars.doubleRations = true;
			// The editor's restore finishes after three seconds: at 2.9 s Buy still shows, at 3.1
			// s the row reads purchased. finally turns the editor flag off for later tests.
			player.Run("click Restore");
			Assert.Equal("Restoring Purchases", Text("Menu/StoreScreen/MessageWindow/Title"));
			player.Wait(2.9f);
			Assert.True(Shown(Row("Purchases", Doubler) + "Buy"));
			player.Wait(0.2f);
			Assert.Equal("Ration Doubler (Purchased)", Text(Row("Purchases", Doubler) + "Name"));
		} finally {
			Application.isEditor = false;
		}
	}

	[Fact]
	public void UpgradesListInOrderAndBuyThenYesPaysRaisesTheLevelAndCounts()
	{
		Player player = Menu();
		Vars.RationCards = 1000;
		player.Run("click Store");
		player.Run("click TabUpgrades");
		// Upgrade0003 is not listed.
		Assert.Equal(new[] { "Upgrade0000", "Upgrade0001", "Upgrade0002", "Upgrade0004", "Upgrade0005" }, Rows("Upgrades"));
		string armour = Row("Upgrades", "Upgrade0000");
		Assert.Equal("250[RC]", Text(armour + "Cost"));
		Assert.Equal("Martian armour makes you invincible for 5 seconds.", Text(armour + "Description"));
		// Upgrade0001 needs level 2, so at level 1 it has no Buy button and its description names
		// the level.
		Assert.EndsWith("\nThis item unlocks at level: 2", Text(Row("Upgrades", "Upgrade0001") + "Description"));
		Assert.False(Shown(Row("Upgrades", "Upgrade0001") + "Buy"));

		// Buy swaps the button for a confirm panel, and Yes pays.
		player.Run("click " + armour + "Buy");
		Assert.False(Shown(armour + "Buy"));
		player.Run("click " + armour + "Upgrade/Yes");
		player.Wait(1f);
		// Level 1 costs 250 (1000 → 750); then the cost becomes 500, the invincibility 6 seconds,
		// the first block sprite fills, and two achievement ids are recorded.
		Assert.Equal(750, Vars.RationCards);
		Assert.Equal(1, Vars.upgradeLevels.GetUpgradeLevel(GameItemType.ARMOUR));
		Assert.Equal("750", Text("Menu/StoreScreen/CurrencyDisplay/RC"));
		Assert.Equal("500[RC]", Text(armour + "Cost"));
		Assert.Equal("Martian armour makes you invincible for 6 seconds.", Text(armour + "Description"));
		Assert.Equal("icon_upgradeblock2", GameObject.Find(armour + "Upgrade/Block1").GetComponent<UISprite>().spriteName);
		Assert.True(Shown(armour + "Buy"));
		Assert.Contains(GameItemAchievementId.POWERUP_ARMOR_UPGRADED, AchievementsManager.Instance.idsCollected);
		Assert.Contains(GameItemAchievementId.POWERUP_ANY_UPGRADED, AchievementsManager.Instance.idsCollected);
		// Quit saves, so the upgrade level is in the persist string after it.
		player.Quit();
		Assert.Matches(@"ARMOUR</itemType>\s*<upgradeLevel>1<", PlayerPrefs.GetString("mw_persist"));
	}

	[Fact]
	public void TheFifthUpgradeIsTheLastOne()
	{
		Player player = Menu();
		// Four direct upgrades skip the store and leave level 4, with the fifth shown as costing
		// 4,000.
		for (int i = 0; i < 4; i++)
			Vars.upgradeLevels.Upgrade(GameItemType.ARMOUR);
		Vars.RationCards = 9000;
		player.Run("click Store");
		player.Run("click TabUpgrades");
		string armour = Row("Upgrades", "Upgrade0000");
		Assert.Equal("4,000[RC]", Text(armour + "Cost"));
		player.Run("click " + armour + "Buy");
		player.Run("click " + armour + "Upgrade/Yes");
		Assert.Equal(5, Vars.upgradeLevels.GetUpgradeLevel(GameItemType.ARMOUR));
		Assert.False(Shown(armour + "Buy"));
		Assert.Contains(GameItemAchievementId.POWERUP_ARMOR_FULLY_UPGRADED, AchievementsManager.Instance.idsCollected);
		// At level 5 Buy is gone, and a further Yes neither upgrades nor charges: 9000 − 4000 =
		// 5000.
		player.Run("click " + armour + "Upgrade/Yes");
		Assert.Equal(5, Vars.upgradeLevels.GetUpgradeLevel(GameItemType.ARMOUR));
		Assert.Equal(5000, Vars.RationCards);
	}

	[Fact]
	public void UniformsListUnlockByLevelBuyWithLivingMetalAndEquip()
	{
		Player player = Menu();
		// Level 2 with 20 Living Metal is enough for the 15 LM Russian uniform.
		Vars.playerLevel = 2;
		Vars.LivingMetal = 20;
		player.Run("click Store");
		player.Run("click TabUniforms");
		player.Wait(0.1f);
		Assert.Equal(new[] { "Canadian", "British", "Russian", "Ottoman", "German", "French", "American" }, Rows("Uniforms"));
		Assert.True(Shown(Row("Uniforms", "Canadian") + "Equipped"));
		Assert.True(Shown(Row("Uniforms", "British") + "Equip"));
		string russian = Row("Uniforms", "Russian");
		Assert.Equal("15[LM]", Text(russian + "Unlock/Cost"));
		Assert.Equal("1500[RC]", Text(Row("Uniforms", "British") + "Unlock/Cost"));
		Assert.True(Shown(russian + "Rank/Icon1") && !Shown(russian + "Rank/Icon2"));
		Assert.Equal("rankCrown", GameObject.Find(Row("Uniforms", "French") + "Rank/Icon1").GetComponent<UISprite>().spriteName);

		// Buying takes 15 of the 20 LM and unlocks list entry 2, which is saved under id 3.
		player.Run("click " + russian + "Buy");
		Assert.Equal(5, Vars.LivingMetal);
		Assert.True(ResourceLoader.Instance.CachedUniforms.playerUniforms[2].unlocked);
		Assert.Matches(@"<id>3</id>(.|\n)*?<unlocked>true<", PlayerPrefs.GetString("mw_uniforms"));
		// Equip saves the uniform type and moves the Equipped mark from Canadian to Russian.
		player.Run("click " + russian + "Equip");
		Assert.Equal(UniformType.RUSSIAN, Vars.uniformType);
		Assert.Contains("<uniformType>RUSSIAN</uniformType>", PlayerPrefs.GetString("mw_persist"));
		Assert.True(Shown(russian + "Equipped"));
		Assert.True(Shown(Row("Uniforms", "Canadian") + "Equip"));

		// A bare GusHeadStyle with one skinned mesh shows that the Russian type picks the third
		// uniform material.
		GusHeadStyle gus = new GameObject("Gus").AddComponent<GusHeadStyle>();
		gus.characterMesh = new[] { gus.gameObject.AddComponent<SkinnedMeshRenderer>() };
		gus.ChangeUniformType(Vars.uniformType);
		Assert.Same(UniformRefs.Instance.uniformMaterials[2], gus.characterMesh[0].material);
	}

	[Fact]
	public void WithoutEnoughFundsThePopUpOpensAndNothingChanges()
	{
		Player player = Menu();
		// 100 RC is short of the 250 armour cost, so Yes opens NotEnoughRC and changes neither
		// cards nor level.
		Vars.RationCards = 100;
		player.Run("click Store");
		player.Run("click TabUpgrades");
		string armour = Row("Upgrades", "Upgrade0000");
		player.Run("click " + armour + "Buy");
		player.Run("click " + armour + "Upgrade/Yes");
		Assert.True(Shown("Menu/StoreScreen/NotEnoughRC"));
		Assert.Equal(100, Vars.RationCards);
		Assert.Equal(0, Vars.upgradeLevels.GetUpgradeLevel(GameItemType.ARMOUR));
		player.Run("click NotEnoughRCOK");
		Assert.False(Shown("Menu/StoreScreen/NotEnoughRC"));

		player.Run("click TabUniforms");
		player.Wait(0.1f);
		int lm = Vars.LivingMetal;
		// The starting Living Metal is short of 15, so this buy opens NotEnoughLM, unlocks nothing
		// and keeps Buy.
		player.Run("click " + Row("Uniforms", "Russian") + "Buy");
		Assert.True(Shown("Menu/StoreScreen/NotEnoughLM"));
		Assert.Equal(lm, Vars.LivingMetal);
		Assert.False(ResourceLoader.Instance.CachedUniforms.playerUniforms[2].unlocked);
		Assert.True(Shown(Row("Uniforms", "Russian") + "Buy"));
	}
}
