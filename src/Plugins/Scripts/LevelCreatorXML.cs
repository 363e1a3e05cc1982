/*
 * Builds a table of levels, each with the experience needed and the reward granted, through an
 * on-screen form and saves or loads it as XML. OnGUI draws the load controls, the three fields and
 * the save controls. "Add Level" parses the fields into a new Level and appends it to
 * xmlLevels.levels. Load replaces the whole list, and save overwrites the file at outPath.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class LevelCreatorXML : MonoBehaviour {
	
	
	
	public int level;
	public int experience;
	public int rewardLM;

	
	public string sLevel;
	public string sExperience;
	public string sRewardLM;

	public string inPath;
	public string outPath;
	public Levels xmlLevels = new Levels();
	
	// Use this for initialization
	void Start () {
		
		inPath = Application.dataPath+"/Resources/Levels.txt";
		outPath = inPath;
	}
	
	void OnGUI() {
		
		inPath = GUILayout.TextField(inPath);
		if(GUILayout.Button("Load XML")) { LoadXML(); }
		
		
		Level levels = new Level();
		
		
		GUILayout.Label("Level Number");
		sLevel = GUILayout.TextField(sLevel);
		
		GUILayout.Label("Experience required to levelup");
		sExperience = GUILayout.TextField(sExperience);
		
		GUILayout.Label("Living Metal rewarded on levelup");
		sRewardLM = GUILayout.TextField(sRewardLM);
		
		
		if(GUILayout.Button("Add Level")) {
			
			levels.LevelProperty = System.Convert.ToInt32(sLevel);
			// Advances the level field so that consecutive adds number themselves: adding level 3
			// leaves "4" in the field, while experience and reward stay as typed.
			sLevel = System.Convert.ToString(System.Convert.ToInt32(sLevel) + 1);
			
			levels.experience = System.Convert.ToInt32(sExperience);
			levels.rewardLM = System.Convert.ToInt32(sRewardLM);
			
			xmlLevels.levels.Add(levels);
		}
		
		
		outPath = GUILayout.TextField(outPath);
		if(GUILayout.Button("Save XML")) { WriteXML(); }
	}	
	
	
	
	void WriteXML()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(Levels));
		Stream stream = new FileStream(outPath, FileMode.Create);
		serializer.Serialize(stream, xmlLevels);
		stream.Close();
	}
	
	void LoadXML()
	{
		
		XmlSerializer serializer = new XmlSerializer(typeof(Levels));
		// FileMode.Open throws if no file exists at inPath.
		FileStream stream = new FileStream(inPath, FileMode.Open);
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.XmlResolver = null;
		XmlReader reader = XmlReader.Create(stream, settings);
		
		try {
			xmlLevels = serializer.Deserialize(reader) as Levels;
		} finally {
			stream.Close();
		}
		
		for(int i = 0; i<xmlLevels.levels.Count; i++) {
			MonoBehaviour.print(xmlLevels.levels[i].LevelProperty + " loaded into list.");
		}
		
	}
	
}
