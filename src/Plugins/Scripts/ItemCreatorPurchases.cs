/*
 * Builds a list of store purchases through an on-screen form and saves or loads it as XML. Each
 * OnGUI pass draws the input path and load button, the item fields, and the output path and save
 * button. "Add Item" appends one StorePurchase to purchases, "Save XML" writes the whole list, and
 * "Load XML" replaces it with the file's contents. Both paths start at the same Resources file, so
 * saving overwrites what was loaded.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class ItemCreatorPurchases : MonoBehaviour {
	
	public string itemIndex;

	public string itemCost; //ux = vc cost of item

	public string itemRC;//Amount of VC rewarded
	public string itemLM; //Amount of LM rewarded 
	
	
	
	public string itemName;
	public string itemDesc;
	public string inPath;
	public string outPath;
	public StorePurchases purchases = new StorePurchases();
	
	// Use this for initialization
	void Start () {
		
		inPath = Application.dataPath+"/Resources/StorePurchases.txt";
		outPath = inPath;
	}
	
	void OnGUI() {
		
		inPath = GUILayout.TextField(inPath);
		if(GUILayout.Button("Load XML")) { LoadXML(); }
		
		
		// Built on every GUI pass but kept only when Add Item is pressed, so each added entry is
		// its own object.
		StorePurchase s = new StorePurchase();
		
		
		GUILayout.Label("Index # ");
		itemIndex = GUILayout.TextField(itemIndex);

		GUILayout.Label("Item Cost eg: 99 = 99 cents");
		itemCost = GUILayout.TextField(itemCost);

		GUILayout.Label("Amount of RC");
		itemRC = GUILayout.TextField(itemRC);

		GUILayout.Label("Amount of LM");
		itemLM = GUILayout.TextField(itemLM);

		GUILayout.Label("Display name");
		itemName = GUILayout.TextField(itemName);
		
		GUILayout.Label("Description / Flavour Text");
		itemDesc = GUILayout.TextField(itemDesc);
		
		if(GUILayout.Button("Add Item")) {
			s.itemIndex = itemIndex;
			// Cost is whole cents, so "99" becomes 99; text that is not an integer makes
			// Convert.ToInt32 throw, and then nothing is added.
			s.itemCost = System.Convert.ToInt32(itemCost);
			s.itemLM = System.Convert.ToInt32(itemLM);
			s.itemRC = System.Convert.ToInt32(itemRC);
			s.itemName = itemName;
			s.itemDesc = itemDesc;

			purchases.purchases.Add(s);
		}
		
		
		outPath = GUILayout.TextField(outPath);
		if(GUILayout.Button("Save XML")) { WriteXML(); }
	}	

	
	
	void WriteXML()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(StorePurchases));
		Stream stream = new FileStream(outPath, FileMode.Create);
		serializer.Serialize(stream, purchases);
		stream.Close();
	}

	void LoadXML()
	{
		
		XmlSerializer serializer = new XmlSerializer(typeof(StorePurchases));
		FileStream stream = new FileStream(inPath, FileMode.Open);
		XmlReaderSettings settings = new XmlReaderSettings();
		// With no resolver, external DTDs and entities named in the file are not fetched.
		settings.XmlResolver = null;
		XmlReader reader = XmlReader.Create(stream, settings);
		
		try {
			purchases = serializer.Deserialize(reader) as StorePurchases;
		} finally {
			stream.Close();
		}
		
		for(int i = 0; i<purchases.purchases.Count; i++) {
			MonoBehaviour.print(purchases.purchases[i].itemName + " loaded into list.");
		}
		
	}

}
