/// <summary>
/// Bits of a cell's flag word. A cell without Available is a hole. Locked (64) locks the piece on
/// the cell, as LogicBlock.InitLockState reads it.
/// </summary>
[System.Flags]
public enum GridFlag : long
{
    Available = 1L << 0,
    Birth = 1L << 1,
    Jelly = 1L << 2,
    JellyDouble = 1L << 3,
    Stone = 1L << 4,
    Stone2 = 1L << 5,
    Locked = 1L << 6,
    Stone3 = 1L << 7,
    Stone4 = 1L << 8,
    Stone5 = 1L << 9,
    Stone6 = 1L << 10,
    Chocolate = 1L << 11,
    ChocolateMachine = 1L << 12,
    Flower = 1L << 13,
    BigBlock = 1L << 14,
    JetBottle = 1L << 15,
    WenXiangBirth = 1L << 16,
    TimeBomberBirth = 1L << 17,
    VirusBirth = 1L << 18,
    SuperVirusBirth = 1L << 19,
    FruitBirth = 1L << 20,
    MilkBirth = 1L << 21,
    RandomBoxBirth = 1L << 22,
}
