using System.Drawing;
using WelriTec.Documents;

namespace WelriTec.Formatting
{
	/// <summary>
	/// One border line: style, width and space in points, colour, shadow.
	/// </summary>
	public partial class Border : WordAttrCollection
	{
		internal const int ColorKey = 1;
		internal const int BorderTypeKey = 2;
		internal const int LineWidthKey = 3;
		internal const int SpaceKey = 4;
		internal const int ShadowKey = 5;
		internal const int ColorShemeNameKey = 6;
		internal const int ShadeThemeKey = 7;

		internal Border(FormatBase parent, int key)
			: base(parent, key)
		{
		}

		public BorderStyle BorderType
		{
			get { return (BorderStyle)this[BorderTypeKey]; }
			set { this[BorderTypeKey] = value; }
		}

		public float LineWidth
		{
			get { return (float)this[LineWidthKey]; }
			set { this[LineWidthKey] = value; }
		}

		public Color Color
		{
			get { return (Color)this[ColorKey]; }
			set { this[ColorKey] = value; }
		}

		public float Space
		{
			get { return (float)this[SpaceKey]; }
			set { this[SpaceKey] = value; }
		}

		public bool Shadow
		{
			get { return (bool)this[ShadowKey]; }
			set { this[ShadowKey] = value; }
		}

		/// <summary>
		/// The theme colour the line colour comes from, as the readers take it from the file (w:themeColor).
		/// </summary>
		internal string ColorShemeName
		{
			get { return (string)this[ColorShemeNameKey]; }
			set { this[ColorShemeNameKey] = value; }
		}

		/// <summary>
		/// The shade applied to the theme colour, as the readers take it from the file (w:themeShade).
		/// </summary>
		internal string ShadeTheme
		{
			get { return (string)this[ShadeThemeKey]; }
			set { this[ShadeThemeKey] = value; }
		}

		private bool m_hasNoneStyle;

		/// <summary>
		/// True when the file gave the border the style "none" (the readers set it), so that it hides an inherited line.
		/// </summary>
		internal bool HasNoneStyle
		{
			get { return m_hasNoneStyle; }
			set { m_hasNoneStyle = value; }
		}

		private bool m_isChanged;

		/// <summary>
		/// True when the readers marked the border as given in the file, so that the writers keep it even when it draws
		/// no line (an explicit "none" over an inherited border).
		/// </summary>
		internal bool IsChanged
		{
			get { return m_isChanged; }
			set { m_isChanged = value; }
		}

		/// <summary>
		/// True when the border was given: a value is set on it, or the readers marked it (an explicit "none" included).
		/// </summary>
		internal bool IsBorderDefined
		{
			get { return m_isChanged || Count > 0; }
		}

		internal bool EqualsDefined
		{
			get { return IsBorderDefined; }
		}

		/// <summary>
		/// True when the other border draws the same line: same style, colour and width (the layouters' own BordersEqual).
		/// </summary>
		internal bool IsSameAs(Border other)
		{
			return other != null && BorderType == other.BorderType && Color == other.Color && LineWidth == other.LineWidth;
		}

		internal bool IsSame(Border other)
		{
			return IsSameAs(other);
		}

		// The setters under the names the CSS border parser calls.
		internal void SetColor(Color color)
		{
			Color = color;
		}

		internal void SetLineWidth(float lineWidth)
		{
			LineWidth = lineWidth;
		}

		/// <summary>
		/// True when nothing is set on the border.
		/// </summary>
		public new bool IsDefault
		{
			get { return Count == 0; }
		}

		protected override object GetDefValue(int key)
		{
			switch (key)
			{
				case ColorKey:
					return Color.Empty;
				case BorderTypeKey:
					return BorderStyle.None;
				case LineWidthKey:
				case SpaceKey:
					return 0f;
				case ShadowKey:
				case FrameKey:
					return false;
			}
			return base.GetDefValue(key);
		}
	}
}
