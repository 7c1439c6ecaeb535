/// <summary>
/// The arc of a preset flight: Y adds curvePosTo along the way; XY moves x and y on separate
/// tweens.
/// </summary>
public enum CurveFlyCase
{
    Y,
    XY,
}
