using UnityEngine;

/// <summary>
/// 节日活动地图更换背景的参数数据.
/// </summary>
public class FestivalMap
{
    /// <summary>
    /// Levels are compared with FinishedStageId + 1, so they are 1-based.
    /// </summary>
    public int startLevel;
    public int endLevel;
    /// <summary>
    /// 供游戏内用.
    /// </summary>
    /// <param name="startLevel">背景地图开始的关卡索引.</param>
    /// <param name="endLevel">背景地图结束的关卡索引.</param>
    public FestivalMap(int startLevel, int endLevel)
    {
        this.startLevel = startLevel;
        this.endLevel = endLevel;
    }
}
