// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, RawImage,
// legacy Text) and GraphicRaycaster. Nothing is drawn: a graphic holds its state.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial
        {
            get { return s_DefaultMaterial ?? (s_DefaultMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // Without a material of its own, a graphic uses the shared default UI material, as in Unity.
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    // A plain hit test: every active, enabled, raycastTarget Graphic under this object whose
    // RectTransform world rectangle (GetWorldCorners, in screen pixels) holds the pointer position.
    // Results come topmost first: later siblings and deeper children before what they cover.
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            List<Graphic> hits = new List<Graphic>();
            Collect(transform, eventData.position, hits);
            for (int i = hits.Count - 1; i >= 0; i--)
            {
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hits[i].gameObject,
                    module = this,
                    index = resultAppendList.Count,
                    depth = i,
                    screenPosition = eventData.position
                });
            }
        }

        private static void Collect(Transform t, Vector2 position, List<Graphic> hits)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            Graphic g = t.GetComponent<Graphic>();
            if (g != null && g.enabled && g.raycastTarget && Contains(g.rectTransform, position))
            {
                hits.Add(g);
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Collect(t.GetChild(i), position, hits);
            }
        }

        internal static bool Contains(RectTransform rt, Vector2 p)
        {
            if (rt == null)
            {
                return false;
            }
            Vector3[] c = new Vector3[4];
            rt.GetWorldCorners(c);
            float minX = System.Math.Min(c[0].x, c[2].x), maxX = System.Math.Max(c[0].x, c[2].x);
            float minY = System.Math.Min(c[0].y, c[2].y), maxY = System.Math.Max(c[0].y, c[2].y);
            return p.x >= minX && p.x <= maxX && p.y >= minY && p.y <= maxY;
        }
    }

    internal static class UIHierarchy
    {
        // The first T on t or its descendants, depth first, active or not.
        internal static T Find<T>(Transform t) where T : Component
        {
            T c = t.GetComponent<T>();
            if (c != null)
            {
                return c;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                c = Find<T>(t.GetChild(i));
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }
    }
}
