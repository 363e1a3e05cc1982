/*
 * Switches the character's visible head pieces and uniform material across one array of skinned
 * mesh renderers. On start it shows the gas mask head and the uniform from the cached gameplay
 * settings, and the player controller calls the same two methods when it resets. The head switch
 * works by fixed renderer indices 0 to 5, so the array needs at least six entries, while the
 * uniform switch puts one material on every entry.
 */
using UnityEngine;

public class GusHeadStyle : MonoBehaviour {
	public GusHeadType curHead;
	public UniformType curUniform;
	
	public SkinnedMeshRenderer[] characterMesh;
	
	// Use this for initialization
	void Start () {
		ShowDefault();
	}
	
	public void ShowDefault() {
		ChangeHeadType(GusHeadType.GAS_MASK);
		ChangeUniformType(ResourceLoader.Instance.CachedGameplayVars.uniformType);
	}
	
	public void ChangeUniformType(UniformType type) {
		Material sharedMat;

		// Uniform types map to fixed slots 0 to 6 of the UniformRefs material list, so that list
		// needs at least seven entries; any unlisted type falls back to slot 0, the same as
		// CANADIAN.
		switch (type) {
		case UniformType.CANADIAN:
			sharedMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[0];
			break;
		case UniformType.BRITISH:
			sharedMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[1];
			break;
		case UniformType.RUSSIAN:
			sharedMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[2];
			break;
		case UniformType.OTTOMAN:
			sharedMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[3];
			break;
		case UniformType.GERMAN:
			sharedMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[4];
			break;	
		case UniformType.FRENCH:	
			sharedMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[5];
			break;
		case UniformType.AMERICAN:	
			sharedMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[6];
			break;
		default:
			sharedMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[0];
			break;
		}
		
		this.curUniform = type;
		
		for (int i = 0; i < characterMesh.Length; i++) {
			// Every renderer gets the material, including those hidden by the current head type.
			characterMesh[i].material = sharedMat;
		}
	}
	
	public void ChangeHeadType(GusHeadType type) {
		// Each listed case sets renderer slots 0 to 5; ARMOR is the only one that turns slot 4
		// off, NONE hides every renderer, and an unlisted type changes nothing but is still stored
		// as curHead.
		switch (type) {
		case GusHeadType.NORMAL:
			//helmet mesh
			
			characterMesh[0].enabled = true;
			characterMesh[1].enabled = false;
			characterMesh[2].enabled = false;
			characterMesh[3].enabled = false;
			
			characterMesh[5].enabled = true;
			
			characterMesh[4].enabled = true;
			break;
		case GusHeadType.GAS_MASK:
			//helmet mesh
			
			characterMesh[0].enabled = false;
			characterMesh[2].enabled = false;
			characterMesh[3].enabled = false;
			
			characterMesh[1].enabled = true;
			characterMesh[5].enabled = true;
			
			characterMesh[4].enabled = true;
			break;
		case GusHeadType.HELMET:
			//helmet mesh
			
			characterMesh[0].enabled = false;
			characterMesh[1].enabled = true;
			
			characterMesh[2].enabled = true;
			characterMesh[3].enabled = false;
			
			characterMesh[5].enabled = true;

			characterMesh[4].enabled = true;
			break;
		case GusHeadType.ARMOR:
			//helmet mesh
			characterMesh[0].enabled = false;
			characterMesh[2].enabled = false;
			
			characterMesh[4].enabled = false;
			
			characterMesh[1].enabled = true;
			characterMesh[3].enabled = true;
			
			characterMesh[5].enabled = true;
			break;
		case GusHeadType.NONE:
			
			foreach (SkinnedMeshRenderer mesh in characterMesh) {
				mesh.enabled = false;
			}
			break;
		}
		
		this.curHead = type;
	}
}
