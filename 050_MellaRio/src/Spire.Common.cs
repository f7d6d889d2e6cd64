/*
 * Holds header/footer field data and font settings, and builds a System.Drawing Font from those
 * settings. FontSettings keeps name, size, style flags, underline, color and an optional character
 * set. Duplicate returns an independent copy, and CreateFont merges underline into Style and picks
 * a style the installed family supports.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class FieldBase
{
}

/// <summary>
/// Plain holder for a header/footer field's type, format and text, with no checks on the values
/// set.
/// </summary>
internal class HeaderFooterField : FieldBase
{
	internal HFFieldType FieldType
	{
		get
		{
			return fieldType;
		}
		set
		{
			fieldType = value;
		}
	}

	internal FieldFormat Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	internal string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	private HFFieldType fieldType;
	private FieldFormat format;
	private string text;
}

internal class EmptyRecord
{
}

internal class FontSettings : ICloneable
{
	internal string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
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

	internal bool Bold
	{
		get
		{
			return bold;
		}
		set
		{
			bold = value;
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

	internal bool Italic
	{
		get
		{
			return italic;
		}
		set
		{
			italic = value;
		}
	}

	internal bool Strikethrough
	{
		get
		{
			return strikethrough;
		}
		set
		{
			strikethrough = value;
		}
	}

	object ICloneable.Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// MemberwiseClone is enough for a full copy here: every field is a value type or an immutable
	/// string.
	/// </summary>
	internal FontSettings Duplicate()
	{
		return (FontSettings)((ICloneable)this).Clone();
	}

	/// <summary>
	/// Builds flags from the font, e.g. bold plus strikethrough gives Bold | Strikeout; underline
	/// is not included.
	/// </summary>
	private static FontStyle GetFontStyle(IFont font)
	{
		FontStyle result = FontStyle.Regular;
		if (font.IsBold)
		{
			result |= FontStyle.Bold;
		}
		if (font.IsItalic)
		{
			result |= FontStyle.Italic;
		}
		if (font.IsStrikethrough)
		{
			result |= FontStyle.Strikeout;
		}
		return result;
	}

	private static float ToSize(double value)
	{
		return Convert.ToSingle(value);
	}

	/// <summary>
	/// Returns the XlsFont's CharSet when one is found, otherwise null, so callers can tell "no
	/// charset" from charset 0.
	/// </summary>
	private static byte? GetCharSet(ExcelFont font)
	{
		XlsFont xlsFont = font.__n5feceb66ffc86f38d952786c();
		if (xlsFont != null)
		{
			return new byte?(xlsFont.CharSet);
		}
		return default(byte?);
	}

	/// <summary>
	/// Only Style and Underline feed the result; the Bold, Italic and Strikethrough properties are
	/// not read here.
	/// </summary>
	internal Font CreateFont()
	{
		FontStyle fontStyle = Style;
		if (Underline != FontUnderlineType.None)
		{
			fontStyle |= FontStyle.Underline;
		}
		try
		{
			// The FontFamily constructor throws when Name is not an installed family; the catch
			// keeps the style computed so far.
			using (FontFamily family = new FontFamily(Name))
			if (fontStyle == FontStyle.Regular && !family.IsStyleAvailable(FontStyle.Regular))
			{
				if (family.IsStyleAvailable(FontStyle.Bold))
				{
					fontStyle = FontStyle.Bold;
				}
				else if (family.IsStyleAvailable(FontStyle.Italic))
				{
					fontStyle = FontStyle.Italic;
				}
				else if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
				{
					fontStyle = FontStyle.Bold | FontStyle.Italic;
				}
			}
		}
		catch (Exception)
		{
		}
		byte? fontCharSet = CharSet;
		// The charset overload is used only when a value is set, so the default constructor
		// decides otherwise.
		if (fontCharSet.HasValue)
		{
			return new Font(Name, Size, fontStyle, GraphicsUnit.Point, fontCharSet.Value);
		}
		return new Font(Name, Size, fontStyle, GraphicsUnit.Point);
	}

	private string name;
	private FontStyle style;
	private float size;
	private byte? charSet;
	private FontUnderlineType underline;
	private bool bold;
	private Color color;
	private bool italic;
	private bool strikethrough;
}
