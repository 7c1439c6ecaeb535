/// <summary>
/// How FlyEffectManager moves an effect each frame.
/// </summary>
public enum EffectCase
{
    Attractor,
    AttractorReverse,
    Straight,
    TweenerFly,
    TweenerAttach,
}
