// Run font of the FontResolver page renderer (name, size, style, metrics in points, text measuring) over System.Drawing.Font.
global using FontHandle = ResolvedFont;
using System;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// A font chosen for a run of text: its name, size and style, its vertical metrics in points and the size
/// of a text drawn in it. The renderer caches these by name, size and style (FontResolver.GetOrCacheFont).
/// </summary>
internal class ResolvedFont : IDisposable
{
	private static readonly object measureLock = new object();

	private static Graphics measureGraphics;

	private readonly Font font;

	private readonly ResolvedFontFamily family;

	internal ResolvedFont(string name, float size, FontStyle style)
	{
		this.font = new Font(name, size, style, GraphicsUnit.Point);
		this.family = new ResolvedFontFamily(this.font.FontFamily, style);
	}

	internal string GetName()
	{
		return this.font.Name;
	}

	internal float GetSize()
	{
		return this.font.SizeInPoints;
	}

	internal FontStyle GetStyle()
	{
		return this.font.Style;
	}

	internal ResolvedFontFamily GetFamily()
	{
		return this.family;
	}

	internal float GetAscent()
	{
		return this.GetSize() * this.family.GetCellAscent() / this.family.GetEmSize();
	}

	internal float GetDescent()
	{
		return this.GetSize() * this.family.GetCellDescent() / this.family.GetEmSize();
	}

	internal float GetHeight()
	{
		return this.GetAscent() + this.GetDescent();
	}

	internal float GetLineSpacing()
	{
		return this.GetSize() * this.family.GetLineSpacing() / this.family.GetEmSize();
	}

	internal SizeF MeasureString(string text)
	{
		lock (measureLock)
		{
			if (measureGraphics == null)
			{
				measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
				measureGraphics.PageUnit = GraphicsUnit.Point;
				measureGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
			}
			StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			return measureGraphics.MeasureString(text, this.font, PointF.Empty, format);
		}
	}

	internal Font GetFont()
	{
		return this.font;
	}

	// The same members under the names other renderer parts call them by.
	internal string __n670671cd97404156226e5079()
	{
		return this.GetName();
	}

	internal float __n7a61b53701befdae0eeeffae()
	{
		return this.GetSize();
	}

	internal FontStyle __neb1e33e8a81b697b75855af6()
	{
		return this.GetStyle();
	}

	internal SizeF __n6f4b6612125fb3a0daecd279(string text)
	{
		return this.MeasureString(text);
	}

	// The same members under the names the cj/ck renderings and ParagraphLayouter call them by (twin FontResolver.GetRangeMetrics GetRunFontMetrics).
	internal string ᜀ() { return this.GetName(); }

	internal float ᜑ() { return this.GetSize(); }

	internal FontStyle ᜂ() { return this.GetStyle(); }

	internal SizeF ᜃ(string text) { return this.MeasureString(text); }

	internal float ᜃ() { return this.GetHeight(); }

	internal float __n01485efd6a05ab365aec7ee8() { return this.GetAscent(); }

	internal float ᜏ() { return this.GetDescent(); }

	internal float ᜋ() { return this.GetLineSpacing(); }

	internal ResolvedFontFamily ᜊ() { return this.GetFamily(); }

	internal ResolvedFontFamily ᜄ() { return this.GetFamily(); }

	public void Dispose()
	{
		this.font.Dispose();
	}
}

/// <summary>
/// The family of a resolved font: its name and its design metrics (em size, cell ascent/descent, line spacing).
/// </summary>
internal class ResolvedFontFamily
{
	private readonly FontFamily family;

	private readonly FontStyle style;

	internal ResolvedFontFamily(FontFamily family, FontStyle style)
	{
		this.family = family;
		this.style = style;
	}

	internal string GetName()
	{
		return this.family.Name;
	}

	internal int GetEmSize()
	{
		return this.family.GetEmHeight(this.style);
	}

	internal int GetCellAscent()
	{
		return this.family.GetCellAscent(this.style);
	}

	internal int GetCellDescent()
	{
		return this.family.GetCellDescent(this.style);
	}

	internal int GetLineSpacing()
	{
		return this.family.GetLineSpacing(this.style);
	}

	// The same members under the names the renderings call them by (twin FontResolver.GetRangeMetrics).
	internal string ᜀ() { return this.GetName(); }

	internal int ᜃ() { return this.GetEmSize(); }

	internal int __n7e6de8310002e8a3b1672ab1() { return this.GetEmSize(); }
}

/// <summary>
/// Builds the resolved font for a name, size and style and answers its metrics.
/// </summary>
internal class FontBuilder
{
	private readonly ResolvedFont font;

	internal FontBuilder(string name, float size, FontStyle style)
	{
		this.font = new ResolvedFont(name, size, style);
	}

	internal ResolvedFont Build()
	{
		return this.font;
	}

	internal ResolvedFont GetFont()
	{
		return this.font;
	}

	internal int GetEmSize()
	{
		return this.font.GetFamily().GetEmSize();
	}

	internal float GetAscent()
	{
		return this.font.GetAscent();
	}

	internal float GetDescent()
	{
		return this.font.GetDescent();
	}

	internal float GetHeight()
	{
		return this.font.GetHeight();
	}

	internal float GetLineSpacing()
	{
		return this.font.GetLineSpacing();
	}

	// The same members under the names the cj/ck renderings call them by (twin FontResolver.GetRangeMetrics GetFontMetrics).
	internal ResolvedFont ᜊ() { return this.Build(); }

	internal ResolvedFont ᜐ() { return this.GetFont(); }

	internal int ᜄ() { return this.GetEmSize(); }

	internal float ᜈ() { return this.GetHeight(); }

	internal float ᜉ() { return this.GetAscent(); }

	internal float ᜃ() { return this.GetDescent(); }

	internal float ᜍ() { return this.GetLineSpacing(); }
}
