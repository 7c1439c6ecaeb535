using UnityEngine;

/// <summary>
/// The pull of a homing flight: the target position, its acceleration, the downward pull of the
/// first startAttractWaitTime seconds after startTime (real time), and the starting speed.
/// </summary>
public class FlyAttractor
{
    public Vector2 attractor;
    public float attractorAcc;
    public float gravity;
    public float startTime;
    public float startAttractWaitTime;
    public Vector2 startSpeed;
}
