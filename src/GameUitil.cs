/*
 * Static helpers that turn a special block kind (TSpecialBlock) or a grid flag (GridFlag) into the
 * names and values other code needs: the block color it counts as, image keys, sound and animation
 * names, effect names and collection icons. Some results depend on shared game state:
 * GlobalVars.CurStageData changes the Jelly and BigBlock mappings, and the Christmas activity
 * changes the basic color icons. GetImgByDelyGen chains the special image lookup and the grid
 * image lookup. GetDirFromPos derives a direction from two grid positions, and three public static
 * arrays list groups of specials and flags.
 */
using UnityEngine;
//游戏用到的公共方法都放在这里
public class GameUitil
{
    /// <summary>
    /// 副盘消除特殊暗块的颜色
    /// </summary>
    /// <param name="special"></param>
    public static TBlockColor GetBlockColor(TSpecialBlock special)
    {
        // Both line directions map to one LineBomb color, so the direction is lost here. Specials
        // with no case, such as Normal, XBomb, RandomItemBox and Key, fall through to None.
        switch (special)
        {
            case TSpecialBlock.Nut:
                return TBlockColor.Nut1;
            case TSpecialBlock.Bee:
                return TBlockColor.Bee;
            case TSpecialBlock.TimeBomb:
                return TBlockColor.TimeBomb;
            case TSpecialBlock.Virus:
                return TBlockColor.Virus;
            case TSpecialBlock.SuperVirus:
                return TBlockColor.SuperVirus;
            case TSpecialBlock.FissionVirus:
                return TBlockColor.FissionVirus;
            case TSpecialBlock.WenXiang:
                return TBlockColor.WenXiang;
            case TSpecialBlock.RandomBox:
                return TBlockColor.RandomBox;
            case TSpecialBlock.Syrup:
                return TBlockColor.Syrup;
            case TSpecialBlock.Rainbow:
                return TBlockColor.ColorBomb;
            case TSpecialBlock.EatLineDir0:
            case TSpecialBlock.EatLineDir1:
                return TBlockColor.LineBomb;
            case TSpecialBlock.Bomb:
                return TBlockColor.Bomb;
            case TSpecialBlock.FlyBomb:
                return TBlockColor.FlyBomb;
            case TSpecialBlock.ColorBubble:
                return TBlockColor.ColorBubble;
        }
        // Also the result for any enum value added later that has no case above, so a new special
        // counts as None until a case is added.
        return TBlockColor.None;
    }
    /// <summary>
    /// 主盘消除颜色
    /// </summary>
    /// <param name="flag"></param>
    public static TBlockColor GetColorByGridFlag(GridFlag flag, int gridId)
    {
        // gridId is read only in the BigBlock case and is ignored for every other flag.
        switch (flag)
        {
            case GridFlag.Jelly:
            case GridFlag.JellyDouble:
                {
                    // The null check lets this run when no stage is loaded. When the stage needs
                    // bees (MinBeeCount above 0), both Jelly layers count as Bee instead of Jelly.
                    if (GlobalVars.CurStageData != null && GlobalVars.CurStageData.MinBeeCount > 0)
                        return TBlockColor.Bee;
                    else
                        return TBlockColor.Jelly;
                }
            // All six stone levels report the same Stone color, so callers cannot tell stone
            // levels apart from the result.
            case GridFlag.Stone:
            case GridFlag.Stone2:
            case GridFlag.Stone3:
            case GridFlag.Stone4:
            case GridFlag.Stone5:
            case GridFlag.Stone6:
                return TBlockColor.Stone;
            case GridFlag.Chocolate:
                return TBlockColor.SelfGrowBlock;
            case GridFlag.Flower:
                return TBlockColor.Flower;
            case GridFlag.BigBlock:
                {
                    // The Count and ContainsKey checks keep the indexer from throwing
                    // KeyNotFoundException for a grid that is not in the map. The stored value is
                    // offset by 13, so a value of 2 becomes (TBlockColor)15. CollectColorToIcon
                    // subtracts the same 13 to build the card name.
                    if (GlobalVars.CurStageData != null && GlobalVars.CurStageData.BigGridsMap.Count > 0 &&
                        GlobalVars.CurStageData.BigGridsMap.ContainsKey(gridId))
                        return (TBlockColor)(13 + GlobalVars.CurStageData.BigGridsMap[gridId]);
                    else
                        return TBlockColor.None;
                }
            // A JetBottle grid counts as the plain Cyan color rather than a color of its own.
            case GridFlag.JetBottle:
                return TBlockColor.Cyan;
            // ChocolateMachine shares SelfGrowBlock with Chocolate, so both count as the same
            // collectable.
            case GridFlag.ChocolateMachine:
                return TBlockColor.SelfGrowBlock;
        }
        return TBlockColor.None;
    }

    /// <summary>
    /// 是否自带爆炸效果的特殊块
    /// 如果有新加的，需要加到这里
    /// </summary>
    public static bool IsBomb(TSpecialBlock special)
    {
        // Exactly six kinds count as bombs. TimeBomb is not one of them, even though it has its
        // own color and sound mappings.
        return special == TSpecialBlock.FlyBomb || special == TSpecialBlock.Bomb || special == TSpecialBlock.EatLineDir0
            || special == TSpecialBlock.EatLineDir1 || special == TSpecialBlock.Rainbow || special == TSpecialBlock.XBomb;
    }
    /// <summary>
    /// 用于ui界面根据tag播放不同特效的
    /// </summary>
    public static string GetSpecialImgStr(TSpecialBlock special)
    {
        // Returns an image key, and the numeric suffixes are part of the asset names. Normal maps
        // to "Item1" and Nut to "Item8". Any unlisted value returns an empty string, which callers
        // should treat as no image.
        switch (special)
        {
            case TSpecialBlock.Bee:
                return "Bee";
            case TSpecialBlock.ColorBubble:
                return "ColorBubble1";
            case TSpecialBlock.Bomb:
                return "Bomb1";
            case TSpecialBlock.FlyBomb:
                return "FlyBomb1";
            case TSpecialBlock.Rainbow:
                return "Rainbow";
            case TSpecialBlock.EatLineDir0:
                return "Line1_0";
            case TSpecialBlock.EatLineDir1:
                return "Line1_1";
            case TSpecialBlock.FissionVirus:
                return "FissionVirus";
            case TSpecialBlock.Nut:
                return "Item8";
            case TSpecialBlock.Normal:
                return "Item1";
            case TSpecialBlock.RandomBox:
                return "RandBox1";
            case TSpecialBlock.RandomItemBox:
                return "ItemBox1";
            case TSpecialBlock.SuperVirus:
                return "SuperVirus";
            case TSpecialBlock.Syrup:
                return "Syrup1";
            case TSpecialBlock.TimeBomb:
                return "Timebomb1";
            case TSpecialBlock.Virus:
                return "Virus";
            case TSpecialBlock.WenXiang:
                return "WenXiang";
            case TSpecialBlock.XBomb:
                return "XBomb1";
            case TSpecialBlock.Key:
                return "Key1";
        }
        return string.Empty;
    }

    /// <summary>
    /// 主盘挖出来的块的层信息
    /// </summary>
    public static string GetGridImgStr(GridFlag flag)
    {
        // Only five flags have images. Stone3 to Stone6, Flower, BigBlock, JetBottle and
        // ChocolateMachine return an empty string.
        switch (flag)
        {
            case GridFlag.Jelly:
                return "Jelly";
            case GridFlag.JellyDouble:
                return "JellyDouble"; 
            case GridFlag.Stone:
                return "Stone";
            case GridFlag.Stone2:
                return "Stone2";
            case GridFlag.Chocolate:
                return "SelfGrowBlock";
        }
        return string.Empty;
    }

    public static string GetImgByDelyGen(GameArea.DelyGen gen)
    {
        // A non-Normal special takes priority over the grid flag. For example, a DelyGen with
        // genSpecial Bomb yields "Bomb1" whatever its genFlag is. With Normal, the flag decides,
        // so the "Item1" key for Normal is never returned through this method.
        if (gen.genSpecial != TSpecialBlock.Normal)
            return GetSpecialImgStr(gen.genSpecial);
        else
            return GetGridImgStr(gen.genFlag);
    }

    /// <summary>
    /// 生成特殊块时的音效
    /// </summary>
    public static string GetEatAudioStr(TSpecialBlock special)
    {
        // The Bee and Syrup cases both return the "Jelly" sound. Normal, Nut, TimeBomb, RandomBox,
        // RandomItemBox, ColorBubble, Key and any new kind get the generic "Eat" through the
        // default.
        switch (special)
        {
            case TSpecialBlock.Bomb:
            case TSpecialBlock.FlyBomb:
                return "CreateBomb";
            case TSpecialBlock.EatLineDir0:
            case TSpecialBlock.EatLineDir1:
            case TSpecialBlock.XBomb:
                return "CreateBombLineX";
            case TSpecialBlock.Rainbow:
                return "CreateRainbow";
            case TSpecialBlock.WenXiang:
            case TSpecialBlock.Virus:
            case TSpecialBlock.FissionVirus:
            case TSpecialBlock.SuperVirus:
                return "EatHex";
            case TSpecialBlock.Bee:
                return "Jelly";
            case TSpecialBlock.Syrup:
                return "Jelly";
            default:
                return "Eat";
        }
    }
    /// <summary>
    /// 生成特殊块时的动画
    /// </summary>
    public static string GetEatAnimStr(TSpecialBlock special)
    {
        // Returns null, not an empty string, for the three kinds that play no eat animation, so
        // callers must check for null before using the name.
        switch (special)
        {
            case TSpecialBlock.RandomBox:
            case TSpecialBlock.Virus:
            case TSpecialBlock.FissionVirus:
                return null;
        }
        return "EatAnim";
    }
    /// <summary>
    /// 用于多层副盘处理时,第二层消除特殊块动画的
    /// </summary>
    public static string GetEatEffectStr(TSpecialBlock special)
    {
        // Most names come from CapsConfig and CustomConfig. Nut instead returns the literal image
        // key it shares with GetSpecialImgStr. Key and any unlisted kind get an empty string.
        switch (special)
        {
            case TSpecialBlock.Normal:
            case TSpecialBlock.XBomb:
            case TSpecialBlock.TimeBomb:
            case TSpecialBlock.RandomBox:
            case TSpecialBlock.RandomItemBox:
                return CapsConfig.EatEffect;
            case TSpecialBlock.Bee:
                return CustomConfig.BeeEatEffect;
            case TSpecialBlock.ColorBubble:
                return CapsConfig.EatEffect;
            case TSpecialBlock.Bomb:
            case TSpecialBlock.FlyBomb:
                return CapsConfig.BombEatEffect;
            case TSpecialBlock.Rainbow:
                return CapsConfig.RainbowEatEffect;
            case TSpecialBlock.EatLineDir0:
                return CapsConfig.EatEffect;
            case TSpecialBlock.EatLineDir1:
                return CapsConfig.EatEffect;
            case TSpecialBlock.Nut:
                return "Item8"; //特效是 item8动画
            case TSpecialBlock.Syrup:
                return CustomConfig.BeeEatEffect;
            case TSpecialBlock.WenXiang:
            case TSpecialBlock.Virus:
            case TSpecialBlock.FissionVirus:
            case TSpecialBlock.SuperVirus:
                return CapsConfig.WenXingEatEffect;
        }
        return string.Empty;
    }

    /// <summary>
    /// 收集的color种类转换为icon
    /// </summary>
    public static string CollectColorToIcon(TBlockColor color, bool showJelly = false)
    {
        // The six basic colors build their icon from the enum's integer value, so (int)color must
        // match the "Item" asset numbering. The "_christmas" variant is used only while the
        // Christmas activity is active, and only for the color in slot 0 of CollectColor.
        switch (color)
        {
            case TBlockColor.Purple:
            case TBlockColor.Green:
            case TBlockColor.Blue:
            case TBlockColor.Yellow:
            case TBlockColor.Red:
            case TBlockColor.Cyan:
                if (FestivalManager.Instance.christmasActivity.IsActive &&
                  color == CollectionManager.Instance.CollectColor[0])
                    return "Item" + (int)color + "_christmas";
                else
                    return "Item" + (int)color;
            case TBlockColor.Nut1:
                return "Item8Inbottle";
            case TBlockColor.Nut2:
                return "Item9Inbottle";
            case TBlockColor.Jelly:
                {
                    // When showJelly is true, or no stage is loaded, the result is always the ice
                    // icon. Only a loaded bee stage (MinBeeCount above 0) switches it to the milk
                    // icon.
                    if (GlobalVars.CurStageData != null && !showJelly)
                    {
                        if (GlobalVars.CurStageData.MinBeeCount > 0)
                            return "milkBlock_Icon";
                        else
                            return "IceBlock_Icon";
                    }
                    else
                        return "IceBlock_Icon";
                }
            case TBlockColor.WenXiang:
                return "WenXiang";
            case TBlockColor.BigGrid1:
            case TBlockColor.BigGrid2:
                // This reverses the +13 offset from GetColorByGridFlag, so a BigBlock color built
                // from map value 2 yields "BigGridCard2".
                return "BigGridCard" + ((int)color - 13);
            case TBlockColor.SelfGrowBlock:
                return "SelfGrowInBottle";
            case TBlockColor.Stone:
                return "StoneInbottle";
            case TBlockColor.LineBomb:
                return "LineBomb";
            case TBlockColor.Bomb:
                return "Bomb";
            case TBlockColor.FlyBomb:
                return "FlyBomb";
            case TBlockColor.ColorBomb:
                return "Rainbow";
            case TBlockColor.XBomb:
                return "XBomb";
            case TBlockColor.RandomBox:
                return "RandBoxIcon";
            case TBlockColor.Flower:
                return "Flower";
            case TBlockColor.Virus:
                return "Virus";
            case TBlockColor.SuperVirus:
                return "SuperVirus";
            case TBlockColor.Syrup:
                return "Syrup1";
            case TBlockColor.ColorBubble:
                return "ColorBubble";
            case TBlockColor.Bee:
                return "milkBlock_Icon";
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取方向
    /// </summary>
    public static TDirection GetDirFromPos(Position from, Position to)
    {
        // The y axis grows downward here, so a larger y means Down. For example, from (3,1) to
        // (3,4) gives EDir_Down, and from (3,4) to (3,1) gives EDir_Up.
        if (to.x == from.x && to.y > from.y)
            return TDirection.EDir_Down;
        if (to.x == from.x && to.y < from.y)
            return TDirection.EDir_Up;
        if (to.y == from.y && to.x > from.x)
            return TDirection.EDir_Right;
        if (to.y == from.y && to.x < from.x)
            return TDirection.EDir_Left;

        // Any position differing in both x and y is treated as a diagonal, however unequal the two
        // steps are. For example, (0,0) to (1,5) gives EDir_DownRight.
        if (to.x > from.x && to.y > from.y)
            return TDirection.EDir_DownRight;
        if (to.x > from.x && to.y < from.y)
            return TDirection.EDir_UpRight;
        if (to.x < from.x && to.y > from.y)
            return TDirection.EDir_LeftDown;
        // This is the fallback for the last diagonal (both x and y smaller). It is also returned
        // when from equals to, because every earlier test needs a strict difference.
        return TDirection.EDir_LeftUp;
    }

    /// <summary>
    /// Lists 17 special kinds in a fixed order, from ColorBubble to Key. Normal and Nut are not
    /// included. The field is public, static and not readonly, so any code can change its entries
    /// for all users.
    /// </summary>
    public static TSpecialBlock[] SpecialDropPrioritylevel = new TSpecialBlock[]
    {
        TSpecialBlock.ColorBubble,
        TSpecialBlock.Bee,
        TSpecialBlock.Syrup,
        TSpecialBlock.TimeBomb,
        TSpecialBlock.Virus,
        TSpecialBlock.FissionVirus,
        TSpecialBlock.SuperVirus,
        TSpecialBlock.WenXiang,
        TSpecialBlock.RandomBox,
        TSpecialBlock.RandomItemBox,
        TSpecialBlock.EatLineDir0,
        TSpecialBlock.EatLineDir1,
        TSpecialBlock.Bomb,
        TSpecialBlock.XBomb,
        TSpecialBlock.FlyBomb,
        TSpecialBlock.Rainbow,
        TSpecialBlock.Key
    };
    /// <summary>
    /// Holds 12 flags. These are the flags GetColorByGridFlag maps, except ChocolateMachine, which
    /// has a color mapping but does not appear here.
    /// </summary>
    public static GridFlag[] IndirectionEatGridFlag = new GridFlag[]
    {
        GridFlag.Jelly,
        GridFlag.JellyDouble,
        GridFlag.Stone,
        GridFlag.Stone2,
        GridFlag.Stone3,
        GridFlag.Stone4,
        GridFlag.Stone5,
        GridFlag.Stone6,
        GridFlag.Flower,
        GridFlag.BigBlock,
        GridFlag.JetBottle,
        GridFlag.Chocolate
    };
    /// <summary>
    /// Lists the eight birth flags together as one group.
    /// </summary>
    public static GridFlag[] OldStageBirthFlag = new GridFlag[]
    {
        GridFlag.Birth, GridFlag.WenXiangBirth, GridFlag.TimeBomberBirth, GridFlag.VirusBirth,
        GridFlag.SuperVirusBirth, GridFlag.FruitBirth, GridFlag.MilkBirth, GridFlag.RandomBoxBirth
    };
}
