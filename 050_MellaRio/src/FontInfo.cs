/*
 * Holds font settings as plain get/set pairs and turns them into a System.Drawing Font. CreateFont
 * starts from the stored style, adds underline when an underline type is set, and for a plain
 * Regular request switches to a style the named family actually offers. It then builds the Font in
 * points, passing the charset only when one is stored. Copy returns a memberwise duplicate.
 */
#region Using directives

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

#endregion

internal class FontInfo : ICloneable
{
	#region Fields & Consts

	private string fontName;
	private FontStyle style;
	private float size;
	/// <summary>
	/// Null means no charset is passed when CreateFont builds the Font.
	/// </summary>
	private Nullable<byte> charSet;
	private FontUnderlineType underline;
	private bool isStrikeout;
	private Color color;
	/// <summary>
	/// CreateFont takes weight and slant from style only, not from these flags.
	/// </summary>
	private bool isBold;
	private bool isItalic;

	#endregion

	#region properties
	/// <summary>
	/// Font name
	/// </summary>
	internal string GetFontName()
	{
		return fontName;
	}

	internal void SetFontName(string value)
	{
		fontName = value;
	}

	/// <summary>
	/// Font style
	/// </summary>
	internal FontStyle GetStyle()
	{
		return style;
	}

	internal void SetStyle(FontStyle value)
	{
		style = value;
	}

	/// <summary>
	/// Font size
	/// </summary>
	internal float GetSize()
	{
		return size;
	}

	internal void SetSize(float value)
	{
		size = value;
	}

	/// <summary>
	/// Font's charset
	/// </summary>
	internal Nullable<byte> GetCharSet()
	{
		return charSet;
	}

	internal void SetCharSet(Nullable<byte> value)
	{
		charSet = value;
	}

	/// <summary>
	/// Underline type
	/// </summary>
	internal FontUnderlineType GetUnderline()
	{
		return underline;
	}

	internal void SetUnderline(FontUnderlineType value)
	{
		underline = value;
	}

	/// <summary>
	/// True if this font is struck out
	/// </summary>
	internal bool GetIsStrikeout()
	{
		return isStrikeout;
	}

	internal void SetIsStrikeout(bool value)
	{
		isStrikeout = value;
	}

	/// <summary>
	/// Font color
	/// </summary>
	internal Color GetColor()
	{
		return color;
	}

	internal void SetColor(Color value)
	{
		color = value;
	}

	/// <summary>
	/// True if this font is bold
	/// </summary>
	internal bool GetIsBold()
	{
		return isBold;
	}

	internal void SetIsBold(bool value)
	{
		isBold = value;
	}

	/// <summary>
	/// True if this font is italic
	/// </summary>
	internal bool GetIsItalic()
	{
		return isItalic;
	}

	internal void SetIsItalic(bool value)
	{
		isItalic = value;
	}
	#endregion

	#region ICloneable Members

	/// <summary>
	/// Shallow copy of every field.
	/// </summary>
	object ICloneable.Clone()
	{
		return this.MemberwiseClone();
	}
	#endregion

	internal FontInfo Copy()
	{
		return (FontInfo) ((ICloneable) this).Clone();
	}

	private static FontStyle GetFontStyle(IFont font)
	{
		// Maps the IFont flags onto FontStyle bits; for example, bold plus strikethrough gives
		// Bold | Strikeout. Underline is not carried over here.
		FontStyle fs = FontStyle.Regular;

		if ( font.IsBold )
			fs |= FontStyle.Bold;

		if ( font.IsItalic)
			fs |= FontStyle.Italic;

		if ( font.IsStrikethrough)
			fs |= FontStyle.Strikeout;

		return fs;
	}

	private static float SafeToSingle(double number)
	{
		return Convert.ToSingle(number);
	}

	private static byte? GetExcelFontCharset(ExcelFont font)
	{
		// Null from this call yields a null charset, which is distinct from charset 0.
		XlsFont xlsFont = font.__n5feceb66ffc86f38d952786c();
		if ( xlsFont != null )
			return xlsFont.CharSet;
		else
			return null;
	}

	/// <summary>
	/// Creates a font from the current settings.
	/// </summary>
	/// <returns></returns>
	internal Font CreateFont()
	{
		FontStyle fontStyle = 
			this.GetStyle();
		FontFamily fontFamily = null;

		// Any underline type other than None becomes the single Underline flag.
		if (this.GetUnderline() != FontUnderlineType.None)
		{
			fontStyle |= FontStyle.Underline;
		}

		try
		{
			// An unknown family name throws here; the catch leaves fontStyle unchanged, and the
			// Font constructors below still run with the same name.
			fontFamily = new FontFamily(this.GetFontName());

			// Only a pure Regular request is adjusted, since GDI+ rejects a style the family
			// lacks; for example, a family offering only Bold gets Bold.
			if (fontStyle == FontStyle.Regular && !fontFamily.IsStyleAvailable(FontStyle.Regular))
			{
				if (fontFamily.IsStyleAvailable(FontStyle.Bold))
					fontStyle = FontStyle.Bold;
				else if (fontFamily.IsStyleAvailable(FontStyle.Italic))
					fontStyle = FontStyle.Italic;
				else if (fontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
					fontStyle = FontStyle.Bold | FontStyle.Italic;
			}
		}
		catch (Exception)
		{
		}
		finally
		{
			// The family is used only to probe styles, so it is disposed even when probing throws.
			if (fontFamily != null)
				fontFamily.Dispose();
		}

		byte? charset = this.GetCharSet();
		if (charset.HasValue)
		{
			string fontFamilyName = this.GetFontName();
			float fontSize = this.GetSize();
			// The adjusted fontStyle is used here, so the underline and fallback face chosen
			// above are applied.
			FontStyle fStyle = fontStyle;
			GraphicsUnit graphicsUnit = GraphicsUnit.Point;
			// This overload passes the stored charset as the GDI charset.
			return new Font(fontFamilyName, fontSize, fStyle, graphicsUnit, charset.Value);
		}

		return new Font(this.GetFontName(), this.GetSize(),
			fontStyle, GraphicsUnit.Point);
	}
}
