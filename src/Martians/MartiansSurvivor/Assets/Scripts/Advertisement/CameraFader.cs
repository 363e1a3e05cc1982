/*
 * Fades a full-screen black texture using a proxy transform's local Y as alpha, scaled so that 100
 * is opaque.
 */
using UnityEngine;

public class CameraFader : MonoBehaviour
{
    public GUITexture fadeTexture;
    public Transform faderProxy;

    public float alpha;

    // Update is called once per frame
    void Update()
    {
        Color c = Color.black;

        alpha = faderProxy.localPosition.y / 100.0f;

        c.a = alpha;

        fadeTexture.color = c;

        fadeTexture.pixelInset = new Rect(0.0f, 0.0f, 
            Screen.width, Screen.height);
    }
}
