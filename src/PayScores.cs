/// <summary>
/// The events that change the player's pay score, and the score bounds of the pay levels
/// (NormalScore, PayTrenderScore, PayerScore). Values and bounds are in CapsConfig.PayScoresMap.
/// </summary>
public enum PayScores
{
    NormalScore,
    PayTrenderScore,
    PayerScore,
    WatchGiftVideo,
    CloseGiftIn2Sec,
    NoHeartQuit,
}
