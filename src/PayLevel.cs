/// <summary>
/// How likely the player is to pay, from the pay score: Free at or below NormalScore, then
/// Normal, PayTrender and Payer above each higher bound.
/// </summary>
public enum PayLevel
{
    Free,
    Normal,
    PayTrender,
    Payer,
}
