/*
 * Gives the object a random yaw between 0 and 360 degrees when it starts.
 */
using System;
using UnityEngine;


public class RandomRotation : MonoBehaviour
{
	void Start ()
	{
		transform.localRotation = Quaternion.Euler(0.0f, 360.0f * UnityEngine.Random.value, 0.0f);
	}
}
