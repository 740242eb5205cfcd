// Stand-in for the Unity engine: TextMesh Pro text (TMP_Text, TextMeshProUGUI, text info, links).
// Nothing is drawn. Metrics are a plain estimate: a character is fontSize × 0.5 wide, a line
// fontSize × 1.2 high, with word wrapping at the RectTransform's width. As after TMP's layout pass,
// textBounds and isTextTruncated reflect a text change from the next frame on.
// textInfo is parsed from the text when read: rich-text tags are not characters, and each
// <link="id">…</link> (or <link=id>) gives a TMP_LinkInfo.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028
    }

    [Flags]
    public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255 }

    /// <summary>
    /// Holds five of TMP's per-character fields; TMP's position, bounds and line data are absent
    /// here.
    /// </summary>
    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int materialReferenceIndex;
        public int vertexIndex;
        public bool isVisible;
    }

    public struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string linkId;

        public string GetLinkID() { return linkId; }
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int linkCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[1];

        public TMP_TextInfo(TMP_Text textComponent)
        {
            this.textComponent = textComponent;
        }

        // Characters are the text without its tags; characterInfo has one extra, invisible entry at
        // the end (TMP's arrays are longer than the text). Visible characters own four vertices each.
        internal void Parse(string text, Color32 color)
        {
            List<TMP_CharacterInfo> chars = new List<TMP_CharacterInfo>();
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            TMP_LinkInfo open = new TMP_LinkInfo();
            bool inLink = false;
            int vertices = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int end = TagEnd(text, i);
                if (end > i)
                {
                    string tag = text.Substring(i + 1, end - i - 1);
                    if (tag.StartsWith("link=", StringComparison.OrdinalIgnoreCase))
                    {
                        int idStart = i + 6;
                        int idLength = end - idStart;
                        if (idLength >= 2 && text[idStart] == '"' && text[end - 1] == '"')
                        {
                            idStart++;
                            idLength -= 2;
                        }
                        open = new TMP_LinkInfo
                        {
                            textComponent = textComponent,
                            linkIdFirstCharacterIndex = idStart,
                            linkIdLength = idLength,
                            linkTextfirstCharacterIndex = chars.Count,
                            linkId = text.Substring(idStart, idLength)
                        };
                        inLink = true;
                    }
                    else if (tag.Equals("/link", StringComparison.OrdinalIgnoreCase) && inLink)
                    {
                        open.linkTextLength = chars.Count - open.linkTextfirstCharacterIndex;
                        links.Add(open);
                        inLink = false;
                    }
                    i = end;
                    continue;
                }
                bool visible = !char.IsWhiteSpace(text[i]);
                chars.Add(new TMP_CharacterInfo { character = text[i], index = i, vertexIndex = vertices, isVisible = visible });
                if (visible)
                {
                    vertices += 4;
                }
            }
            characterCount = chars.Count;
            chars.Add(new TMP_CharacterInfo { index = text.Length, vertexIndex = vertices });
            characterInfo = chars.ToArray();
            linkInfo = links.ToArray();
            linkCount = linkInfo.Length;
            Color32[] colors = new Color32[Math.Max(vertices, 4)];
            for (int v = 0; v < colors.Length; v++)
            {
                colors[v] = color;
            }
            meshInfo = new[] { new TMP_MeshInfo { colors32 = colors } };
        }

        // The index of the '>' closing a tag that starts at i ("<name…>" or "</name…>"), or -1.
        internal static int TagEnd(string text, int i)
        {
            if (text[i] != '<' || i + 1 >= text.Length)
            {
                return -1;
            }
            int first = text[i + 1] == '/' ? i + 2 : i + 1;
            if (first >= text.Length || !(char.IsLetter(text[first]) || text[first] == '#'))
            {
                return -1;
            }
            for (int j = first; j < text.Length; j++)
            {
                if (text[j] == '>') return j;
                if (text[j] == '<') return -1;
            }
            return -1;
        }

        internal static string StripTags(string text)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                int end = TagEnd(text, i);
                if (end > i)
                {
                    i = end;
                }
                else
                {
                    sb.Append(text[i]);
                }
            }
            return sb.ToString();
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_enableWordWrapping = true;

        // Not a TMP member: the launcher's TextButton clears it.
        public string tString;

        private int m_changedFrame = -1;
        private Bounds m_bounds;
        private bool m_truncated;
        private TMP_TextInfo m_textInfo;
        private string m_parsedText;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value)
                {
                    return;
                }
                m_text = value ?? string.Empty;
                Changed();
            }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { if (m_fontSize != value) { m_fontSize = value; Changed(); } }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            // Style changes, like alignment changes below, mark no change here, whereas TMP redoes
            // its layout; the size estimate ignores both anyway.
            set { m_fontStyle = value; }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }

        public bool enableWordWrapping
        {
            get { return m_enableWordWrapping; }
            set { if (m_enableWordWrapping != value) { m_enableWordWrapping = value; Changed(); } }
        }

        public Bounds textBounds
        {
            get { Layout(); return m_bounds; }
        }

        public bool isTextTruncated
        {
            get { Layout(); return m_truncated; }
        }

        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null)
                {
                    m_textInfo = new TMP_TextInfo(this);
                }
                if (!ReferenceEquals(m_parsedText, m_text))
                {
                    m_parsedText = m_text;
                    m_textInfo.Parse(m_text, color);
                }
                return m_textInfo;
            }
        }

        // The mesh is not drawn, so pushing vertex data changes nothing.
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }

        private void Changed()
        {
            m_changedFrame = Time.frameCount;
        }

        // Recomputes the metrics from the current text and size, except in the frame of a change,
        // where the previous layout still stands.
        private void Layout()
        {
            if (Time.frameCount <= m_changedFrame)
            {
                return;
            }
            string plain = TMP_TextInfo.StripTags(m_text);
            float charWidth = m_fontSize * 0.5f;
            float lineHeight = m_fontSize * 1.2f;
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            // Lines break by character count, not at word boundaries as in TMP. Example: at
            // fontSize 36 a character is 18 wide, so a rect 180 wide holds 10 per line; 25
            // characters take (25 + 9) / 10 = 3 lines, 3 × 43.2 = 129.6 high and 180 wide.
            int perLine = m_enableWordWrapping && r.width > 0f ? Math.Max(1, (int)(r.width / charWidth)) : int.MaxValue;
            int lines = 0;
            int widest = 0;
            foreach (string line in plain.Split('\n'))
            {
                int length = line.Length;
                int wrapped = length == 0 ? 1 : (length + perLine - 1) / perLine;
                lines += wrapped;
                widest = Math.Max(widest, Math.Min(length, perLine));
            }
            if (plain.Length == 0)
            {
                lines = 0;
            }
            Vector2 size = new Vector2(widest * charWidth, lines * lineHeight);
            m_bounds = new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0f));
            m_truncated = (r.width > 0f && size.x > r.width + 0.01f) || (r.height > 0f && size.y > r.height + 0.01f);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public static class TMP_TextUtilities
    {
        // A plain stand-in for TMP's per-character hit test: -1, unless position lies inside the
        // text's rectangle and the text holds exactly one link; then 0.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (text == null || text.textInfo.linkCount != 1)
            {
                return -1;
            }
            return GraphicRaycaster.Contains(text.rectTransform, position) ? 0 : -1;
        }
    }
}
