// Stand-in for the Unity engine (UnityEngine.UI): the Text and Image components; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour { }
}
