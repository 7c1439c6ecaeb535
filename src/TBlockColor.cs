/// <summary>
/// Colours of the pieces and the kinds of goal a stage can collect. The six piece colours are
/// 1 to 6 ("Item1".."Item6" sprites); a big grid is 13 plus its BigGridsMap value.
/// </summary>
public enum TBlockColor
{
    None = 0,
    Purple = 1,
    Green = 2,
    Blue = 3,
    Yellow = 4,
    Red = 5,
    Cyan = 6,
    Nut1 = 8,
    Nut2 = 9,
    Jelly = 10,
    Stone = 11,
    SelfGrowBlock = 12,
    Flower = 13,
    BigGrid1 = 14,
    BigGrid2 = 15,
    Bee,
    Bomb,
    XBomb,
    LineBomb,
    ColorBomb,
    FlyBomb,
    TimeBomb,
    WenXiang,
    Virus,
    FissionVirus,
    SuperVirus,
    Syrup,
    RandomBox,
    ColorBubble,
}
