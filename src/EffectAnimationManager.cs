/// <summary>
/// The effect manager made beside FlyEffectManager by its CheckInit; the one made last is
/// Singleton.
/// </summary>
public class EffectAnimationManager
{
    public static EffectAnimationManager Singleton { get; private set; }

    public EffectAnimationManager()
    {
        Singleton = this;
    }
}
