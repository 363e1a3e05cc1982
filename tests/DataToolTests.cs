using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

// Issue 9's data tools, each in its host scene on a copy of the Resources: load, type, add, save;
// then XmlSerializer and a fresh ResourceLoader read the new entry back.
public class DataToolTests : IDisposable
{
	/// <summary>
	/// Captured before any test changes it. Tool points the static Application.dataPath at a
	/// temporary copy, and Dispose puts it back so later tests load the shipped data.
	/// </summary>
	readonly string shipped = Application.dataPath;

	public void Dispose() { Application.dataPath = shipped; }

	static T Read<T>(string path)
	{
		using (FileStream stream = File.OpenRead(path))
			return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
	}

	// Runs the tool scene on a copy of the Resources; returns the file's path.
	string Tool(string scene, string file, params string[] commands)
	{
		// Only the top-level files of Resources are copied. The tool saves into this copy, so the
		// shipped files, and the counts read from them, stay unchanged.
		string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(data, "Resources"));
		foreach (string f in Directory.GetFiles(Path.Combine(shipped, "Resources")))
			File.Copy(f, Path.Combine(data, "Resources", Path.GetFileName(f)));
		Application.dataPath = data;
		Engine.Reset();
		Player player = new Player(StartupJobTests.NewPrefs(), scene);
		player.Wait(0.1f);
		string path = data + "/Resources/" + file + ".txt";
		// The scene must show the copy's file as entry 0, so the later Save XML writes there.
		Assert.Contains("0 <" + path + ">", player.Show());
		foreach (string c in commands)
			Assert.Equal("", player.Run(c));
		return path;
	}

	static ResourceLoader FreshLoader()
	{
		// dataPath still points at the copy, so the new loader reads the file the tool saved,
		// while new prefs keep stored progress out.
		Engine.Reset();
		PlayerPrefs.FilePath = StartupJobTests.NewPrefs();
		return MonoSingleton<ResourceLoader>.Instance;
	}

	[Fact]
	public void ItemCreatorAddsAPurchaseAndSavesItForResourceLoader()
	{
		int shippedCount = Read<StorePurchases>(shipped + "/Resources/StorePurchases.txt").purchases.Count;
		StorePurchases saved = Read<StorePurchases>(Tool("ItemCreatorPurchases", "StorePurchases", "gui Load XML",
			"type 1 com.alsadex.mw.0009", "type 2 199", "type 3 2500", "type 4 5", "type 5 Ration Sack",
			"type 6 A sack of rations.", "gui Add Item", "gui Save XML"));
		StorePurchase item = saved.purchases.Last();
		Assert.Equal(shippedCount + 1, saved.purchases.Count);
		Assert.Equal(new object[] { "com.alsadex.mw.0009", 199, 2500, 5, "Ration Sack", "A sack of rations." },
			new object[] { item.itemIndex, item.itemCost, item.itemRC, item.itemLM, item.itemName, item.itemDesc });
		Assert.Contains(FreshLoader().CachedStorePurchases.purchases, p => p.itemName == "Ration Sack" && p.itemRC == 2500);
	}

	[Fact]
	public void LevelCreatorAddsLevelsAdvancingTheNumberAndSavesThemForResourceLoader()
	{
		int shippedCount = Read<Levels>(shipped + "/Resources/Levels.txt").levels.Count;
		// The second Add Level changes only field 2. Its number advances from 40 to 41 and its
		// reward 12 stays from the form, giving the six values checked below.
		Levels saved = Read<Levels>(Tool("LevelCreatorXML", "Levels", "gui Load XML", "type 1 40", "type 2 250000",
			"type 3 12", "gui Add Level", "type 2 280000", "gui Add Level", "gui Save XML"));
		Assert.Equal(shippedCount + 2, saved.levels.Count);
		Assert.Equal(new[] { 40, 250000, 12, 41, 280000, 12 },
			saved.levels.Skip(shippedCount).SelectMany(l => new[] { l.level, l.experiencePrivateField, l.rewardLMPrivateField }));
		Assert.Equal(280000, FreshLoader().CachedPlayerLevels.levels.Single(l => l.level == 41).experiencePrivateField);
	}
}
