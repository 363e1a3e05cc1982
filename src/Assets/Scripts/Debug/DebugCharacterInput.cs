/*
 * Shows an on-screen debug panel, when showGUI is set, for resetting the player and for killing or
 * stunning it with any damage type.
 */
using UnityEngine;
using System;

public class DebugCharacterInput : MonoBehaviour 
{
    public GameObject[] pickups;
    public bool showGUI;

    void Awake()
    {
    }

    void PlayerDied()
    {
    }

    private void OnGUI()
    {
        if (showGUI)
        {
            int voffset = 0;
            // voffset grows by 30 before each button, so Reset Player sits at y 30 and the damage
            // buttons follow at 60, 90 and so on.
            if (GUI.Button(new Rect(20, voffset=voffset+30, 100, 26), "Reset Player"))
            {
                ResourceLoader.Instance.TransientData.playerControllerScript.ResetPlayer();
                ResourceLoader.Instance.TransientData.playerControllerScript.bDebug = true;
                ResourceLoader.Instance.TransientData.playerControllerScript.allowInput = true;
                ResourceLoader.Instance.TransientData.playerControllerScript.targetMoveSpeed = ResourceLoader.Instance.TransientData.playerControllerScript.forwardMoveRate;
                
            }

            foreach (DamageTypes death in Enum.GetValues(typeof(DamageTypes)))
            {
                if (GUI.Button(new Rect(20, voffset=voffset+30, 100, 26), death.ToString()))
                {
                    // SendMessage calls a method named Kill, passing the damage type, on every
                    // component of the player controller's GameObject.
                    ResourceLoader.Instance.TransientData.playerControllerScript.SendMessage("Kill", death);
                }
            }

            // The second column starts again at y 30, so each Stun button sits one row above its
            // matching Kill button.
            voffset = 0;
            foreach (DamageTypes death in Enum.GetValues(typeof(DamageTypes)))
            {
                if (GUI.Button(new Rect(122, voffset=voffset+30, 100, 26), death.ToString()))
                {
                    ResourceLoader.Instance.TransientData.playerControllerScript.SendMessage("Stun", death);
                }
            }
        }
    }
}
