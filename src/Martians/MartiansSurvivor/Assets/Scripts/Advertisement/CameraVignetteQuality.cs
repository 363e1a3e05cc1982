/*
 * Disables the flare and vignette objects at start when QualityTest reports a slow device.
 */
using UnityEngine;

public class CameraVignetteQuality : MonoBehaviour
{
    public GameObject flare;
    public GameObject vignette;

    // Use this for initialization
    private void Start()
    {
        flare.SetActive(!QualityTest.IsSlowDevice());
        vignette.SetActive(!QualityTest.IsSlowDevice());
    }
}
