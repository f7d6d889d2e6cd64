/*
 * Maps requested font metrics to a System.Drawing Font using the families installed on the
 * machine. A static table of installed families, keyed by family name, is built once and read by
 * every lookup. ResolveFont asks the supplied resolver for a family only when the metrics' source
 * name is not installed. Otherwise, or when that fails, it falls back to CreateFont. When the Font
 * constructor throws, CreateFont falls back through the requested name, then Tahoma, then any
 * installed family, and picks a style that family supports.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using LanvoDex.Actions;

internal class FontFactory
{
	private static readonly Hashtable installedFamilies;

	static FontFactory()
	{
		installedFamilies = new Hashtable();
		FontFamily[] families = new InstalledFontCollection().Families;
		for (int i = 0; i < families.Length; i++)
		{
			FontFamily fontFamily = families[i];
			installedFamilies[fontFamily.Name] = fontFamily;
		}
	}

	private FontFactory()
	{
	}

	public static Font ResolveFont(FontMetrics5 metrics, FontResolver resolver)
	{
		FontStyle fontStyle = metrics.Style();
		if (metrics.HasStrikeout())
		{
			fontStyle ^= FontStyle.Italic;
		}
		// A resolver that throws or returns null is ignored, and the named-font path below is used
		// instead.
		if (!IsInstalled(metrics))
		{
			try
			{
				FontFamily fontFamily = resolver.FindFamily(metrics);
				if (fontFamily != null)
				{
					return new Font(fontFamily, metrics.Size(), AdjustStyle(fontFamily, fontStyle), GraphicsUnit.Point);
				}
			}
			catch (Exception)
			{
			}
		}
		return CreateFont(metrics.FontName(), metrics.Size(), fontStyle);
	}

	public static Font CreateFont(string name, float size, FontStyle style)
	{
		Font result;
		try
		{
			result = new Font(name, size, style, GraphicsUnit.Point);
		}
		catch (Exception)
		{
			FontFamily fontFamily = FindFamily(name);
			FontStyle fontStyle = AdjustStyle(fontFamily, style);
			// A size of zero is raised to one on this fallback path only.
			if (size == 0f)
			{
				size = 1f;
			}
			result = new Font(fontFamily.Name, size, fontStyle, GraphicsUnit.Point);
		}
		return result;
	}

	private static FontFamily FindFamily(string name)
	{
		// Fallback order is the requested name, then Tahoma, then the first family the table
		// yields; it throws only when nothing is installed.
		FontFamily fontFamily = LookupFamily(name);
		if (fontFamily == null)
		{
			fontFamily = LookupFamily("Tahoma");
		}
		if (fontFamily == null)
		{
			fontFamily = FirstInstalledFamily();
		}
		if (fontFamily == null)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 6));
		}
		return fontFamily;
	}

	private static FontStyle AdjustStyle(FontFamily family, FontStyle style)
	{
		if (family.IsStyleAvailable(style))
		{
			return style;
		}
		switch (style)
		{
		case FontStyle.Bold:
		case FontStyle.Italic:
			if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
			{
				return FontStyle.Bold | FontStyle.Italic;
			}
			break;
		case FontStyle.Bold | FontStyle.Italic:
			if (family.IsStyleAvailable(FontStyle.Italic))
			{
				return FontStyle.Italic;
			}
			if (family.IsStyleAvailable(FontStyle.Bold))
			{
				return FontStyle.Bold;
			}
			break;
		}
		if (family.IsStyleAvailable(FontStyle.Regular))
		{
			return FontStyle.Regular;
		}
		if (family.IsStyleAvailable(FontStyle.Bold))
		{
			return FontStyle.Bold;
		}
		if (family.IsStyleAvailable(FontStyle.Italic))
		{
			return FontStyle.Italic;
		}
		if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
		{
			return FontStyle.Bold | FontStyle.Italic;
		}
		throw new InvalidOperationException(PdfNamedAction.b("", 2));
	}

	private static FontFamily LookupFamily(string name)
	{
		return (FontFamily)installedFamilies[name];
	}

	private static FontFamily FirstInstalledFamily()
	{
		IEnumerator enumerator = installedFamilies.Values.GetEnumerator();
		try
		{
			if (enumerator.MoveNext())
			{
				return (FontFamily)enumerator.Current;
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
		return null;
	}

	private static bool IsInstalled(FontMetrics5 metrics)
	{
		return installedFamilies.ContainsKey(metrics.FontSource().GetName());
	}
}
