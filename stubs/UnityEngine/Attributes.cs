// Stand-in for Unity's script attributes (UnityEngine): SerializeField (copied by Instantiate) and ExecuteInEditMode (a marker).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
