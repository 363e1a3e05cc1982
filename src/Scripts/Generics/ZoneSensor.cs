/*
 * Declares an empty component that has no fields and handles no events.
 */
using UnityEngine;


public class ZoneSensor : MonoBehaviour
{

}
