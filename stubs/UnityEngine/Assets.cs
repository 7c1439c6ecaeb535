// Stand-in for Unity's asset types (UnityEngine): Texture, Texture2D and Sprite as blank named objects.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public class Texture2D : Texture { }

    public class Sprite : Object { }
}
