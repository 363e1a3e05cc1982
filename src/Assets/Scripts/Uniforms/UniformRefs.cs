/*
 * MonoSingleton component whose only content is an array of materials set in the inspector.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UniformRefs : MonoSingleton<UniformRefs>
{
	public Material[] uniformMaterials;	//in UniformType order
}
