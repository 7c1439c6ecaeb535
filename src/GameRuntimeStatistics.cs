/*
 * Public counters and timings collected during a game run. Every field starts at zero and the
 * class has no logic, so callers update and read the values directly.
 */
using UnityEngine;

public class GameRuntimeStatistics {
    public int noCollectStepCount = 0;		// 无收获步数
    public int wrongMoveCount = 0;			// 无效操作次数：滑动失败记次数有效，滑动成功记原因次数有效
    public int wrongMoveTotalCount = 0;		// 操作总数，次数累加无效，连续有效
    public int noBombStepCount = 0;			// 没有炸弹可用步数
    public int wrongClickCount = 0;			// 无效操作次数：点击水果或者糖果次数（出发鲜果，其他道具，滑动失效）
    public int missBombStepCount = 0;		// 这一步是否是miss bomb
    public int getBombCount = 0;			// 得到炸弹个数
    public int getBombKeepCount = 0;		// 得到炸弹后天数
    public float thinkTime=0;				// 思考时间
    public float dropEndTime = 0;			// 以前的步数记录

    /// <summary>
    /// The class keeps no link between these four step fields; any relation among them is kept by
    /// the code that writes them.
    /// </summary>
    public int addStepCount = 0;
    public int startStep = 0;
    public int useStep = 0;
    public int addStep=0;					// 新的步数记录
}
