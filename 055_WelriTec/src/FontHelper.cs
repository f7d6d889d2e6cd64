/*
 * Builds fonts that degrade instead of failing: a direct constructor call, then a retry by family
 * with the style cut down to what that family offers, then the same with a default family captured
 * once at type load.
 */
using System;
using System.Collections;
using System.Drawing;

internal static class FontHelper
{
	private static FontFamily defaultFontFamily;

	static FontHelper()
	{
		try
		{
			// If this throws, the field stays null, so the last fallback in CreateFont returns
			// null.
			defaultFontFamily = new Font(string.Empty, 1f).FontFamily;
		}
		catch (Exception)
		{
		}
	}

	public static Font CreateFont(string familyName, float size)
	{
		return CreateFont(familyName, size, FontStyle.Regular);
	}

	public static Font CreateFont(string familyName, float size, FontStyle style)
	{
		Font result;
		try
		{
			result = new Font(familyName, size, style);
		}
		catch (Exception)
		{
			// Only non-positive sizes are retried, at size 9, and that retry has no catch of its
			// own.
			if (size <= 0f)
			{
				result = new Font(familyName, 9f, style);
			}
			else
			{
				FontFamily fontFamily = null;
				try
				{
					fontFamily = new FontFamily(familyName);
				}
				catch (Exception)
				{
				}
				Font font = CreateFont(fontFamily, size, style);
				// Null here means an unknown family or no usable style, so the caller may still
				// receive null.
				if (font == null)
				{
					font = CreateFont(defaultFontFamily, size, style);
				}
				result = font;
			}
		}
		return result;
	}

	public static Font CreateFont(FontFamily family, float size, FontStyle style)
	{
		FontStyle fontStyle = FontStyle.Regular;
		FontStyle fontStyle2 = FontStyle.Regular;
		if (family == null)
		{
			return null;
		}
		if (size <= 0f)
		{
			return null;
		}
		IEnumerator enumerator = Enum.GetValues(typeof(FontStyle)).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				FontStyle fontStyle3 = (FontStyle)enumerator.Current;
				if (!family.IsStyleAvailable(fontStyle3))
				{
					continue;
				}
				// Keeps each available style contained in the request: asking for Bold|Italic from
				// a family with only Regular and Bold yields Bold.
				if ((fontStyle3 & style) == fontStyle3)
				{
					fontStyle |= fontStyle3;
				}
				if (fontStyle2 == FontStyle.Regular)
				{
					fontStyle2 = fontStyle3;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (fontStyle != FontStyle.Regular)
		{
			try
			{
				return new Font(family, size, fontStyle);
			}
			catch (Exception)
			{
				return null;
			}
		}
		// With no matching style, Regular is preferred, else the first available non-Regular style
		// seen in the loop.
		if (family.IsStyleAvailable(FontStyle.Regular))
		{
			return new Font(family, size, fontStyle);
		}
		if (fontStyle2 != FontStyle.Regular)
		{
			return new Font(family, size, fontStyle2);
		}
		return null;
	}
}
