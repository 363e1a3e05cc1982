/*
 * An Apple store that adds nothing, so every IAStore member keeps its base behaviour.
 */
using UnityEngine;
using Prime31;

public class AppleStore : IAStore
{
}
