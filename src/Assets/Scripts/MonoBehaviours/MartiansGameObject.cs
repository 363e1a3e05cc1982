/*
 * Empty MonoBehaviour base class; ResetableGameObject derives from it.
 */
using UnityEngine;


public class MartiansGameObject : MonoBehaviour
{ 
}
