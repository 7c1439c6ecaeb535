/// <summary>
/// Special pieces. Virus, FissionVirus and SuperVirus name their eye sprites.
/// </summary>
public enum TSpecialBlock
{
    Normal = 0,
    EatLineDir0,
    EatLineDir1,
    Bomb,
    FlyBomb,
    XBomb,
    Rainbow,
    Nut,
    ColorBubble,
    WenXiang,
    Virus,
    FissionVirus,
    SuperVirus,
    Bee,
    TimeBomb,
    RandomBox,
    RandomItemBox,
    Syrup,
    Key,
}
