// Stand-in for the Unity engine's UnityEngine.UI: the text and image that the HUD uses.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;

        public RectTransform rectTransform { get; } = new RectTransform();
    }

    public class Image : MonoBehaviour
    {
    }
}
