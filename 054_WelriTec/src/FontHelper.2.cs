/*
 * Builds System.Drawing fonts that still come out when the requested family or style is
 * unavailable. CreateFontWithFallback first tries the Font constructor directly. If that fails
 * with a positive size, it resolves a FontFamily by name and lets CreateFontFromFamily choose a
 * style the family supports, then retries with the family captured at type initialization.
 * CreateFontFromFamily copies underline and strikeout onto whichever face it picks, via
 * AddDecorations. The charset helpers read a font's GDI LOGFONT.
 */
using System;
using System.Drawing;
using WelriTec;

internal static class FontHelper
{
	private static FontFamily defaultFamily;

	static FontHelper()
	{
		try
		{
			// The family of a font made with an empty name is the last-resort fallback; if
			// building it throws, defaultFamily stays null and the last retry returns null.
			FontHelper.defaultFamily = new Font(string.Empty, 1f).FontFamily;
		}
		catch (Exception)
		{
		}
	}

	public static Font CreateFont(string name, float size)
	{
		return FontHelper.CreateFontWithFallback(name, size, FontStyle.Regular);
	}

	public static Font CreateFontWithFallback(string name, float size, FontStyle style)
	{
		Font font;
		try
		{
			font = new Font(name, size, style);
		}
		catch (Exception)
		{
			// With a non-positive size, only one retry is made, at 9 points with the same name,
			// and it is not guarded, so its exception reaches the caller.
			bool hasSize = size > 0f;
			if (hasSize)
			{
				FontFamily family = null;
				try
				{
					family = new FontFamily(name);
				}
				catch (Exception)
				{
				}
				Font fallbackFont = FontHelper.CreateFontFromFamily(family, size, style);
				bool isMissing = fallbackFont == null;
				if (isMissing)
				{
					// Can still be null when defaultFamily is null or offers no usable style.
					fallbackFont = FontHelper.CreateFontFromFamily(FontHelper.defaultFamily, size, style);
				}
				font = fallbackFont;
			}
			else
			{
				font = new Font(name, 9f, style);
			}
		}
		return font;
	}

	public static Font CreateFontFromFamily(FontFamily family, float size, FontStyle style)
	{
		if (family == null)
		{
			return null;
		}
		if (size <= 0f)
		{
			return null;
		}
		bool matched = true;
		FontStyle boldItalic = FontStyle.Bold | FontStyle.Italic;
		FontStyle bold = FontStyle.Bold;
		FontStyle italic = FontStyle.Italic;
		FontStyle regular = FontStyle.Regular;
		FontStyle baseStyle = FontStyle.Regular;
		FontStyle fallbackStyle = FontStyle.Regular;
		// Takes the first of bold-italic, bold, italic and regular that is both requested and
		// available; Regular is zero, so the last test only checks availability. Example:
		// Bold|Underline on a family with Bold gives Bold.
		if ((style & boldItalic) == boldItalic && family.IsStyleAvailable(boldItalic))
		{
			baseStyle |= boldItalic;
		}
		else if ((style & bold) == bold && family.IsStyleAvailable(bold))
		{
			baseStyle |= bold;
		}
		else if ((style & italic) == italic && family.IsStyleAvailable(italic))
		{
			baseStyle |= italic;
		}
		else if ((regular & style) == regular && family.IsStyleAvailable(regular))
		{
			baseStyle |= regular;
		}
		else
		{
			matched = false;
		}
		// When nothing requested is available, fallbackStyle records the first available face in
		// the order regular, bold, italic, bold-italic.
		if (!matched)
		{
			if (family.IsStyleAvailable(regular))
			{
				if ((regular & style) == regular)
				{
					baseStyle |= regular;
				}
				if (fallbackStyle == FontStyle.Regular)
				{
					fallbackStyle = regular;
				}
			}
			else if (family.IsStyleAvailable(bold))
			{
				if ((bold & style) == bold)
				{
					baseStyle |= bold;
				}
				if (fallbackStyle == FontStyle.Regular)
				{
					fallbackStyle = bold;
				}
			}
			else if (family.IsStyleAvailable(italic))
			{
				if ((italic & style) == italic)
				{
					baseStyle |= italic;
				}
				if (fallbackStyle == FontStyle.Regular)
				{
					fallbackStyle = italic;
				}
			}
			else if (family.IsStyleAvailable(boldItalic))
			{
				if ((boldItalic & style) == boldItalic)
				{
					baseStyle |= boldItalic;
				}
				if (fallbackStyle == FontStyle.Regular)
				{
					fallbackStyle = boldItalic;
				}
			}
		}
		// A non-regular face is built inside try, and failure returns null so callers move on to
		// their next fallback.
		if (baseStyle != FontStyle.Regular)
		{
			Font font;
			try
			{
				baseStyle = FontHelper.AddDecorations(style, baseStyle);
				font = new Font(family, size, baseStyle);
			}
			catch (Exception)
			{
				font = null;
			}
			return font;
		}
		if (family.IsStyleAvailable(FontStyle.Regular))
		{
			baseStyle = FontHelper.AddDecorations(style, baseStyle);
			return new Font(family, size, baseStyle);
		}
		// Example: Italic requested from a family offering only Bold leaves fallbackStyle Bold, so
		// a Bold font is returned; with no face found the result is null.
		if (fallbackStyle == FontStyle.Regular)
		{
			return null;
		}
		fallbackStyle = FontHelper.AddDecorations(style, fallbackStyle);
		return new Font(family, size, fallbackStyle);
	}

	private static FontStyle AddDecorations(FontStyle requested, FontStyle target)
	{
		// Underline and strikeout are not faces a family must offer, so they are carried over from
		// the request whatever base face was chosen.
		bool hasUnderline = (requested & FontStyle.Underline) == FontStyle.Underline;
		if (hasUnderline)
		{
			target |= FontStyle.Underline;
		}
		bool hasStrikeout = (requested & FontStyle.Strikeout) == FontStyle.Strikeout;
		if (hasStrikeout)
		{
			target |= FontStyle.Strikeout;
		}
		return target;
	}

	internal static byte GetCharSetFromName(string name)
	{
		return FontHelper.GetCharSetFromFont(new Font(name, 1f));
	}

	internal static byte GetCharSetFromFont(Font font)
	{
		bool isNull = font == null;
		byte result;
		if (isNull)
		{
			result = 0;
		}
		else
		{
			// A null font yields charset 0.
			result = (byte)FontHelper.GetLogFont(font).lfCharSet;
		}
		return result;
	}

	internal static LOGFONT GetLogFont(Font font)
	{
		bool isNull = font == null;
		LOGFONT result;
		if (isNull)
		{
			result = new LOGFONT();
		}
		else
		{
			LOGFONT logfont = new LOGFONT();
			// ToLogFont fills the passed LOGFONT in place; a null font gets a default LOGFONT
			// instead.
			font.ToLogFont(logfont);
			result = logfont;
		}
		return result;
	}
}
