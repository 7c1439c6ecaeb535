// Stand-in for Unity's AsyncOperation (UnityEngine): operations that complete at once.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }
}
