/*
 * Extension methods that find MonoBehaviours on a GameObject, or on it and its children, by an
 * interface type instead of a class type. Each method first rejects a T that is not an interface,
 * then filters the components by reflection over the interfaces their runtime type implements; the
 * single-result methods return the first match, or default when there is none.
 */
using UnityEngine;
using System;
using System.Linq;


public static class GameObjectExtensions
{
    public static T[] GetInterfaces<T>(this GameObject gObj)
    {
        // Throws before any lookup, because the reflection filter can only match interface types.
        if (!typeof(T).IsInterface) 
            throw new SystemException("Specified type is not an interface!");

        var mObjs = gObj.GetComponents<MonoBehaviour>();

        // GetInterfaces includes interfaces inherited from base classes; the cast passes through
        // object because T has no constraint.
        return (from a in mObjs where a.GetType().GetInterfaces().Any(k => k == typeof(T)) select (T)(object)a).ToArray();
    }

    public static T GetInterface<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface)
            throw new SystemException("Specified type is not an interface!");

        return GetInterfaces<T>(gObj).FirstOrDefault();
    }

    public static T GetInterfaceInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface)
            throw new SystemException("Specified type is not an interface!");

        return GetInterfacesInChildren<T>(gObj).FirstOrDefault();
    }

    public static T[] GetInterfacesInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface)
            throw new SystemException("Specified type is not an interface!");

        // Unity's GetComponentsInChildren also returns components on gObj itself.
        var mObjs = gObj.GetComponentsInChildren<MonoBehaviour>();

        return (from a in mObjs where a.GetType().GetInterfaces().Any(k => k == typeof(T)) select (T)(object)a).ToArray();
    }

}
