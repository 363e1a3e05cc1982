/*
 * Creates UI objects from prefabs, parents them under an existing transform, resets their scale to
 * one and sets their local position. NewChild also passes the object that opened the menu to the
 * clone through a SetOrigin message.
 */
using System;

using UnityEngine;

public class MenuUtility
{
  // Instantiate a child of <prefab> under <parent> and hand it <revertTo> as its origin
  public static GameObject NewChild(GameObject prefab, GameObject revertTo, Transform parent)
  {
    GameObject newFeature = UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity ) as GameObject;
    newFeature.transform.parent = parent;
    newFeature.transform.localScale = Vector3.one;
    newFeature.transform.localPosition = new Vector3(0, 0, -3);
    newFeature.SetActive(true);
    // If the clone has no SetOrigin receiver, nothing fails. SettingsController.SetOrigin stores
    // and hides the object passed in.
    newFeature.SendMessage("SetOrigin", revertTo, SendMessageOptions.DontRequireReceiver);
    return newFeature;
  }
  
  public void InstantiateUIElement(GameObject what, string parentUnder, Vector3 pos)
  {
    GameObject newFeature = UnityEngine.Object.Instantiate(what, Vector3.zero, Quaternion.identity ) as GameObject;
    newFeature.transform.parent = GameObject.Find(parentUnder).transform;
    newFeature.transform.localScale = Vector3.one;
    newFeature.transform.localPosition = pos;
    newFeature.SetActive(true);
  }
}
