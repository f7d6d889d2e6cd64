/*
 * Builds System.Drawing fonts by falling back step by step when the requested font can't be made.
 * First it tries the name directly, then 9 points if the size is not positive. Otherwise it
 * matches styles on the named family and finally on a fallback family. Failures along the family
 * path yield null rather than an exception. It also reads the GDI character set of a font through
 * a LOGFONT.
 */
using System;

using System.Drawing;

using WelriTec;

internal static class FontFactory
{
	/// <summary>
	/// This is the family GDI+ returns for an empty name. It stays null if that lookup threw, and
	/// then the last fallback in CreateFont returns null.
	/// </summary>
	private static FontFamily fallbackFamily;

	static FontFactory()
	{
		try
		{
			fallbackFamily = new Font(string.Empty, 1f).FontFamily;
		}
		catch (Exception)
		{
		}
	}

	public static Font CreateFont(string name, float size)
	{
		return CreateFont(name, size, FontStyle.Regular);
	}

	public static Font CreateFont(string name, float size, FontStyle style)
	{
		Font result;
		try
		{
			result = new Font(name, size, style);
		}
		catch (Exception)
		{
			// The 9-point retry is not wrapped in a try, so an exception from it reaches the
			// caller.
			if (size <= 0f)
			{
				result = new Font(name, 9f, style);
			}
			else
			{
				FontFamily family = null;
				try
				{
					family = new FontFamily(name);
				}
				catch (Exception)
				{
				}
				// Family is null when the name didn't resolve; this overload then returns null and
				// the fallback family is tried. The result can still be null.
				Font font = CreateFont(family, size, style);
				if (font == null)
				{
					font = CreateFont(fallbackFamily, size, style);
				}
				result = font;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns null for a null family or a non-positive size. It picks the first requested style
	/// the family has, in the order bold-italic, bold, italic, regular.
	/// </summary>
	public static Font CreateFont(FontFamily family, float size, FontStyle style)
	{
		if (family == null)
		{
			return null;
		}
		if (size <= 0f)
		{
			return null;
		}
		bool matchedRequested = true;
		FontStyle boldItalic = FontStyle.Bold | FontStyle.Italic;
		FontStyle bold = FontStyle.Bold;
		FontStyle italic = FontStyle.Italic;
		FontStyle regular = FontStyle.Regular;
		FontStyle chosen = FontStyle.Regular;
		FontStyle fallback = FontStyle.Regular;
		if ((style & boldItalic) == boldItalic && family.IsStyleAvailable(boldItalic))
		{
			chosen |= boldItalic;
		}
		else if ((style & bold) == bold && family.IsStyleAvailable(bold))
		{
			chosen |= bold;
		}
		else if ((style & italic) == italic && family.IsStyleAvailable(italic))
		{
			chosen |= italic;
		}
		else if ((regular & style) == regular && family.IsStyleAvailable(regular))
		{
			chosen |= regular;
		}
		else
		{
			matchedRequested = false;
		}
		// When nothing requested is available, the first style the family has, in the order
		// regular, bold, italic, bold-italic, is kept in fallback. For example, Bold requested on
		// an italic-only family leaves chosen Regular and sets fallback to Italic, so an italic
		// font is returned.
		if (!matchedRequested)
		{
			if (family.IsStyleAvailable(regular))
			{
				if ((regular & style) == regular)
				{
					chosen |= regular;
				}
				if (fallback == FontStyle.Regular)
				{
					fallback = regular;
				}
			}
			else if (family.IsStyleAvailable(bold))
			{
				if ((bold & style) == bold)
				{
					chosen |= bold;
				}
				if (fallback == FontStyle.Regular)
				{
					fallback = bold;
				}
			}
			else if (family.IsStyleAvailable(italic))
			{
				if ((italic & style) == italic)
				{
					chosen |= italic;
				}
				if (fallback == FontStyle.Regular)
				{
					fallback = italic;
				}
			}
			else if (family.IsStyleAvailable(boldItalic))
			{
				if ((boldItalic & style) == boldItalic)
				{
					chosen |= boldItalic;
				}
				if (fallback == FontStyle.Regular)
				{
					fallback = boldItalic;
				}
			}
		}
		// A nonzero chosen style is built directly, and an exception here becomes a null result.
		if (chosen != FontStyle.Regular)
		{
			Font font;
			try
			{
				chosen = CopyDecorations(style, chosen);
				font = new Font(family, size, chosen);
			}
			catch (Exception)
			{
				font = null;
			}
			return font;
		}
		if (family.IsStyleAvailable(FontStyle.Regular))
		{
			chosen = CopyDecorations(style, chosen);
			return new Font(family, size, chosen);
		}
		// Fallback still Regular means the family offers none of the four styles checked.
		if (fallback == FontStyle.Regular)
		{
			return null;
		}
		fallback = CopyDecorations(style, fallback);
		return new Font(family, size, fallback);
	}

	/// <summary>
	/// Adds Underline and Strikeout from source to target, because the matching above only
	/// considers bold and italic.
	/// </summary>
	private static FontStyle CopyDecorations(FontStyle source, FontStyle target)
	{
		if ((source & FontStyle.Underline) == FontStyle.Underline)
		{
			target |= FontStyle.Underline;
		}
		if ((source & FontStyle.Strikeout) == FontStyle.Strikeout)
		{
			target |= FontStyle.Strikeout;
		}
		return target;
	}

	internal static byte GetCharSetFromName(string name)
	{
		// A 1-point font is created only to read its character set.
		return GetCharSet(new Font(name, 1f));
	}

	internal static byte GetCharSet(Font font)
	{
		if (font == null)
		{
			return 0;
		}
		return ToLogFont(font).lfCharSet;
	}

	internal static LOGFONT ToLogFont(Font font)
	{
		if (font == null)
		{
			// A null font yields a new LOGFONT without querying any font.
			return new LOGFONT();
		}
		LOGFONT result = new LOGFONT();
		font.ToLogFont(result);
		return result;
	}
}
