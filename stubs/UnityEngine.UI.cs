// Stand-in for Unity's UI package (UnityEngine.UI) and UnityEngine.Assertions: only the members the game's scripts call.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic { }

    public class LayoutElement : Behaviour
    {
        public float preferredHeight;
        public float preferredWidth;
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}
