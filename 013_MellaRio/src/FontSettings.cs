/*
 * Holds font attributes and turns them into a System.Drawing font. ToFont merges the stored style
 * with underline and falls back to another face style when the installed family has no regular
 * face. It passes the character set only when one is set. Copies are shallow member-wise clones,
 * so a duplicate can be changed without touching the original's value fields.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class FontSettings : ICloneable
{
	internal Font ToFont()
	{
		FontStyle style = this.Style;
		// Any underline kind other than None maps to the single GDI+ underline flag.
		if (this.Underline != FontUnderlineType.None)
		{
			style |= FontStyle.Underline;
		}
		try
		{
			// FontFamily throws for an unknown name; the catch keeps the requested style and lets
			// font construction continue below.
			using (FontFamily fontFamily = new FontFamily(this.FontName))
			if (style == FontStyle.Regular && !fontFamily.IsStyleAvailable(FontStyle.Regular))
			{
				if (fontFamily.IsStyleAvailable(FontStyle.Bold))
				{
					style = FontStyle.Bold;
				}
				else if (fontFamily.IsStyleAvailable(FontStyle.Italic))
				{
					style = FontStyle.Italic;
				}
				else if (fontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
				{
					style = FontStyle.Bold | FontStyle.Italic;
				}
			}
		}
		catch (Exception)
		{
		}
		byte? charSet = this.CharSet;
		if (charSet.HasValue)
		{
			return new Font(this.FontName, this.Size, style, GraphicsUnit.Point, charSet.Value);
		}
		return new Font(this.FontName, this.Size, style, GraphicsUnit.Point);
	}

	private static FontStyle GetFontStyle(IFont font)
	{
		FontStyle fontStyle = FontStyle.Regular;
		if (font.IsBold)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (font.IsItalic)
		{
			fontStyle |= FontStyle.Italic;
		}
		// Strikethrough maps to Strikeout; underline is not read here.
		if (font.IsStrikethrough)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		return fontStyle;
	}

	private static float ToSingle(double value)
	{
		return Convert.ToSingle(value);
	}

	private static byte? GetCharSet(ExcelFont font)
	{
		ExcelFont xlsFont = font;
		if (xlsFont != null)
		{
			return new byte?(xlsFont.CharSet);
		}
		return null;
	}

	object ICloneable.Clone()
	{
		return base.MemberwiseClone();
	}

	/// <summary>
	/// Shallow copy: value fields are copied, and FontName points to the same immutable string.
	/// </summary>
	internal FontSettings Duplicate()
	{
		return (FontSettings)((ICloneable)this).Clone();
	}

	internal string FontName { get; set; }

	internal FontStyle Style { get; set; }

	internal float Size { get; set; }

	internal byte? CharSet { get; set; }

	internal FontUnderlineType Underline { get; set; }

	internal bool IsAutoSize { get; set; }

	internal Color Color { get; set; }

	internal bool IsStrikethrough { get; set; }

	internal bool IsLocked { get; set; }
}
