/// <summary>
/// What a fly effect shows and on which camera: GameElemSprite, GameElemSprite1 and
/// UISIngleSprite use the game camera's FlyObj, the others the UI camera's; Particle is a
/// particle system.
/// </summary>
public enum EffectSprite
{
    Particle,
    GameElemSprite,
    GameElemSprite1,
    UISIngleSprite,
    UISingleSpriteOnUI,
    UIBoardSpriteOnUI,
    UIRiddleSprite,
    UIActivitySpriteOnUI,
}
