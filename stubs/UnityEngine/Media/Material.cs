// Stand-in for the Unity engine: Shader (a name) and Material (named float and color properties).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, unlike Unity, which returns null when no shader of
        /// that name is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            mainTexture = source.mainTexture;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { Color v; return m_Colors.TryGetValue(name, out v) ? v : Color.white; }
    }
}
