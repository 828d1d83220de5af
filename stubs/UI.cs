// Stand-in for Unity's UnityEngine.UI: only the members this game calls.
namespace UnityEngine.UI;

public class Image : Component
{
    public Sprite sprite;
    public float fillAmount = 1;

    // The stand-in draws nothing, so a sprite has no size to take.
    public void SetNativeSize()
    {
    }
}

public class Text : Component
{
    public string text;
}
