// Stand-in for TextMesh Pro (TMPro, Unity's text package): TMP_Text / TextMeshProUGUI keep their text and settings;
// SetText formats numbers as TMP does ("{0}" = no decimals, "{0:2}" = two decimals, rounded half up); preferred sizes
// and the line count are plain layout estimates from the visible characters, font size, margins and the rect width
// (average glyph advance 0.5 em, line height 1.2 em, greedy word wrap); a font asset has glyphs for the characters it
// is given (all, when given none). Nothing is drawn.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
		Left = 513, Center = 514, Right = 516, Justified = 520,
		BottomLeft = 1025, Bottom = 1026, BottomRight = 1028,
		BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052,
		MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100,
		CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196,
	}

	public class TMP_FontAsset : ScriptableObject
	{
		public Material material;
		// Not TMP API: the characters the font has glyphs for (TMP keeps its character table); null when it has them all.
		public string characters;

		public bool HasCharacters(string text)
		{
			if (characters == null || text == null) return true;
			foreach (char ch in text) if (characters.IndexOf(ch) < 0) return false;
			return true;
		}
	}

	public class TMP_TextInfo
	{
		public TMP_Text textComponent;
		public int characterCount;
		public int wordCount;
		public int lineCount;
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		const float k_Advance = 0.5f, k_LineHeight = 1.2f;

		[SerializeField] protected string m_text = string.Empty;
		[SerializeField] protected TMP_FontAsset m_fontAsset;
		[SerializeField] protected Material m_sharedMaterial;
		[SerializeField] protected float m_fontSize = 36f;
		[SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
		[SerializeField] protected bool m_enableWordWrapping = true;
		[SerializeField] protected bool m_isRichText = true;
		[SerializeField] protected bool m_isRightToLeft;
		[SerializeField] protected Vector4 m_margin;

		public virtual string text
		{
			get { return m_text; }
			set { value = value ?? string.Empty; if (m_text == value) return; m_text = value; havePropertiesChanged = true; }
		}

		public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; havePropertiesChanged = true; } }
		public virtual Material fontSharedMaterial
		{
			get { return m_sharedMaterial != null ? m_sharedMaterial : m_fontAsset != null ? m_fontAsset.material : null; }
			set { m_sharedMaterial = value; }
		}
		public float fontSize { get { return m_fontSize; } set { m_fontSize = value; havePropertiesChanged = true; } }
		/// <summary>
		/// The setter only stores the value. TMP's alignment setter also sets havePropertiesChanged
		/// and marks the vertices dirty, so here an alignment change leaves havePropertiesChanged
		/// as it was.
		/// </summary>
		public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
		public bool enableWordWrapping { get { return m_enableWordWrapping; } set { m_enableWordWrapping = value; havePropertiesChanged = true; } }
		public bool richText { get { return m_isRichText; } set { m_isRichText = value; havePropertiesChanged = true; } }
		public bool isRightToLeftText { get { return m_isRightToLeft; } set { m_isRightToLeft = value; } }
		public virtual Vector4 margin { get { return m_margin; } set { m_margin = value; havePropertiesChanged = true; } }
		public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
		public bool havePropertiesChanged { get; set; }

		public void SetText(string sourceText) { text = sourceText; }
		public void SetText(StringBuilder sourceText) { text = sourceText?.ToString(); }
		public void SetText(string sourceText, float arg0) { text = Format(sourceText, arg0, 0f, 0f); }
		public void SetText(string sourceText, float arg0, float arg1) { text = Format(sourceText, arg0, arg1, 0f); }
		public void SetText(string sourceText, float arg0, float arg1, float arg2) { text = Format(sourceText, arg0, arg1, arg2); }

		// TMP's number formatting: "{n}" or "{n:p}" puts argument n with p decimals (none by default), rounded half up.
		static string Format(string format, float arg0, float arg1, float arg2)
		{
			if (format == null) return string.Empty;
			var sb = new StringBuilder(format.Length + 16);
			for (int i = 0; i < format.Length; i++)
			{
				char c = format[i];
				int close = c == '{' ? format.IndexOf('}', i) : -1;
				if (close > i + 1 && char.IsDigit(format[i + 1]))
				{
					string[] parts = format.Substring(i + 1, close - i - 1).Split(':');
					if (parts.Length <= 2 && int.TryParse(parts[0], out int index) && index <= 2)
					{
						int precision = 0;
						if (parts.Length == 1 || int.TryParse(parts[1], out precision))
						{
							AppendNumber(sb, index == 0 ? arg0 : index == 1 ? arg1 : arg2, Math.Min(Math.Max(precision, 0), 9));
							i = close;
							continue;
						}
					}
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		static void AppendNumber(StringBuilder sb, double value, int precision)
		{
			if (value < 0) { sb.Append('-'); value = -value; }
			value += 0.5 * Math.Pow(10, -precision);
			long integer = (long)value;
			sb.Append(integer);
			if (precision == 0) return;
			sb.Append('.');
			value -= integer;
			for (int p = 0; p < precision; p++)
			{
				value *= 10;
				int digit = Math.Min(9, (int)value);
				sb.Append((char)('0' + digit));
				value -= digit;
			}
		}

		// The characters shown: the text without rich-text tags when rich text is on.
		string VisibleText()
		{
			if (!m_isRichText || m_text.IndexOf('<') < 0) return m_text;
			var sb = new StringBuilder(m_text.Length);
			for (int i = 0; i < m_text.Length; i++)
			{
				int close = m_text[i] == '<' ? m_text.IndexOf('>', i) : -1;
				if (close > i) { i = close; continue; }
				sb.Append(m_text[i]);
			}
			return sb.ToString();
		}

		int CountLines(string visible, float maxWidth)
		{
			if (visible.Length == 0) return 0;
			float em = m_fontSize * k_Advance;
			int lines = 0;
			foreach (string paragraph in visible.Split('\n'))
			{
				lines++;
				if (!m_enableWordWrapping || maxWidth <= 0f) continue;
				float x = 0f;
				foreach (string word in paragraph.Split(' '))
				{
					float w = word.Length * em;
					if (x > 0f && x + em + w > maxWidth) { lines++; x = 0f; }
					else if (x > 0f) x += em;
					while (w > maxWidth && maxWidth >= em) { lines++; w -= maxWidth; }
					x += w;
				}
			}
			return lines;
		}

		float rectWidth => rectTransform != null ? rectTransform.rect.width - m_margin.x - m_margin.z : 0f;

		public virtual float preferredWidth
		{
			get
			{
				float widest = 0f;
				foreach (string line in VisibleText().Split('\n'))
					widest = Mathf.Max(widest, line.Length * m_fontSize * k_Advance);
				return widest + m_margin.x + m_margin.z;
			}
		}

		public virtual float preferredHeight => CountLines(VisibleText(), rectWidth) * m_fontSize * k_LineHeight + m_margin.y + m_margin.w;

		/// <summary>
		/// Each read builds a new TMP_TextInfo from the current text and rect width, so it is never
		/// stale. In TMP, textInfo is one cached object whose counts change only when the mesh is
		/// regenerated, and it also holds character, word and line arrays that this stub lacks.
		/// </summary>
		public TMP_TextInfo textInfo
		{
			get
			{
				string visible = VisibleText();
				int chars = 0;
				foreach (char ch in visible) if (ch != '\n') chars++;
				return new TMP_TextInfo
				{
					textComponent = this,
					characterCount = chars,
					wordCount = visible.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries).Length,
					lineCount = CountLines(visible, rectWidth),
				};
			}
		}

		/// <summary>
		/// Only clears havePropertiesChanged: no mesh is built and nothing is parsed, and the
		/// second overload ignores its arguments. TMP's ForceMeshUpdate regenerates the text mesh
		/// and textInfo.
		/// </summary>
		public void ForceMeshUpdate() { havePropertiesChanged = false; }
		public void ForceMeshUpdate(bool ignoreActiveState, bool forceTextReparsing = false) { havePropertiesChanged = false; }
	}

	public class TextMeshProUGUI : TMP_Text { }
}
