using UnityEngine;

/// <summary>
/// Scene singleton holding audio clips that attachments play; Init needs no setup.
/// </summary>
public class DynamicSounds : MonoSingleton<DynamicSounds>
{
    public AudioClip compassEffect;
    public AudioClip armourEffect;
    public AudioClip helmetEffect;

    protected override void Init()
    {
    }
}
