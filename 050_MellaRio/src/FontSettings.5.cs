/*
 * Mutable set of font attributes that ToFont turns into a System.Drawing.Font sized in points,
 * while CloneSettings returns a shallow MemberwiseClone copy. ToFont reads only Style, Underline,
 * FontName, Size and CharSet. The color, superscript, subscript and outline values are stored but
 * not used there.
 */
using System;
using System.Drawing;

using MellaRio;

internal class FontSettings : ICloneable
{
	private string fontName;

	private FontStyle style;

	private float size;

	/// <summary>
	/// Null means no character set is passed to the Font constructor.
	/// </summary>
	private byte? charSet;

	private FontUnderlineType underline;

	private bool superscript;

	private Color color;

	private bool subscript;

	private bool outline;

	internal string FontName
	{
		get
		{
			return fontName;
		}
		set
		{
			fontName = value;
		}
	}

	internal FontStyle Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	internal float Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	internal byte? CharSet
	{
		get
		{
			return charSet;
		}
		set
		{
			charSet = value;
		}
	}

	internal FontUnderlineType Underline
	{
		get
		{
			return underline;
		}
		set
		{
			underline = value;
		}
	}

	internal bool Superscript
	{
		get
		{
			return superscript;
		}
		set
		{
			superscript = value;
		}
	}

	internal Color Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	internal bool Subscript
	{
		get
		{
			return subscript;
		}
		set
		{
			subscript = value;
		}
	}

	internal bool Outline
	{
		get
		{
			return outline;
		}
		set
		{
			outline = value;
		}
	}

	object ICloneable.Clone()
	{
		return MemberwiseClone();
	}

	internal FontSettings CloneSettings()
	{
		return (FontSettings)((ICloneable)this).Clone();
	}

	internal Font ToFont()
	{
		FontStyle fontStyle = Style;
		// Any underline type other than None adds the Underline flag to the requested style.
		if (Underline != FontUnderlineType.None)
		{
			fontStyle |= FontStyle.Underline;
		}
		try
		{
			// When the style is plain Regular and the family has no Regular face, the first
			// available of Bold, Italic, or Bold|Italic replaces it. An exception here, such as
			// one for an unknown family name, is swallowed, and the style computed so far is kept.
			using (FontFamily fontFamily = new FontFamily(FontName))
			if (fontStyle == FontStyle.Regular && !fontFamily.IsStyleAvailable(FontStyle.Regular))
			{
				if (fontFamily.IsStyleAvailable(FontStyle.Bold))
				{
					fontStyle = FontStyle.Bold;
				}
				else if (fontFamily.IsStyleAvailable(FontStyle.Italic))
				{
					fontStyle = FontStyle.Italic;
				}
				else if (fontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
				{
					fontStyle = FontStyle.Bold | FontStyle.Italic;
				}
			}
		}
		catch (Exception)
		{
		}
		// The character set is passed as the GDI charset argument only when one was set.
		byte? num = CharSet;
		if (num.HasValue)
		{
			return new Font(FontName, Size, fontStyle, GraphicsUnit.Point, num.Value);
		}
		return new Font(FontName, Size, fontStyle, GraphicsUnit.Point);
	}
}
