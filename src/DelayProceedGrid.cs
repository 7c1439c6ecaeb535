/*
 * Plain data for one cell's delayed processing: coordinates, start time, block, bombed position.
 */
using UnityEngine;

class DelayProceedGrid
{
    public int x, y;
    public float startTime;
    public bool bProceeThingsAround;
    public LogicBlock block;
    public Position bombedPos;
}
