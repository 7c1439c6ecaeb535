using UnityEngine;

/// <summary>
/// A one-shot particle of FlyEffectManager: startTime 0 once it plays, else the game time at
/// which it starts, with the sound played then.
/// </summary>
public class DelayParticle
{
    public string name;
    public ParticleSystem par;
    public float startTime;
    public string audio;
}
