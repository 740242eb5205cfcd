// Stand-in for the Unity engine: Canvas (holds its scale factor; nothing is rendered).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private float m_ScaleFactor = 1f;

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }

        // Layout and text are not rebuilt here: text metrics follow their own one-frame rule (TMP_Text).
        public static void ForceUpdateCanvases() { }
    }
}
