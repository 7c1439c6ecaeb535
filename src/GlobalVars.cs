using UnityEngine;

/// <summary>
/// The game's shared values.
/// </summary>
public static class GlobalVars
{
    // The cameras of the game area and of the interface.
    public static GameObject cameraGame;
    public static GameObject cameraUI;

    public static LandeTroAdapter Ads;

    // Gold granted on the next successful social login.
    public static int GiveFacebookGold = 0;
}
