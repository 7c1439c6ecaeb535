// Stand-in for NGUI's UISprite: a widget that shows a named sprite (the art itself is blank here).
public class UISprite : UIBasicSprite
{
    // Size every blank sprite takes when made pixel-perfect.
    public const int BlankSpriteSize = 64;

    public string spriteName;

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (string.IsNullOrEmpty(spriteName)) return;
        width = BlankSpriteSize;
        height = BlankSpriteSize;
    }
}
