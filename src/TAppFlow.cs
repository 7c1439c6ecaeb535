/// <summary>
/// Where the player is in the app: a screen of the map state or a kind of level in the game state.
/// </summary>
public enum TAppFlow
{
    None,
    LoginScreen,
    Map,
    TreeScreen,
    RiddleScreen,
    ChallengeScreen,
    GameMode_Normal,
    GameMode_Riddle,
    GameMode_Challenge,
}
