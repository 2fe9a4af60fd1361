// Stand-in for the Unity engine's UI, which can't be had here: an image only holds its fill.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }
}
