/*
 * Describes one run of encoded text with its font, glyph table and style, and turns it into
 * positioned glyphs and measured extents. EnumerateGlyphs hands out a GlyphEnumerator that walks
 * glyph positions and calls GetGlyph for each one. GetGlyph decodes the glyph code from the byte
 * array, looks up its metrics and applies the cloned style. Width and Height fold those glyphs
 * into totals, while Resolve builds a second run through GlyphRunFactory once and caches it.
 */
using System;
using System.Collections;
using LanvoDex.General.Render.ViewLayer.Entities;

internal partial class TextRun : GlyphRunBase
{
	private readonly FontFile font;

	private readonly string text;

	private readonly byte[] glyphCodes;

	private readonly Hashtable glyphTable;

	private readonly double spacing;

	private readonly double baseScale;

	private readonly FontFlags flags;

	private int charCount;

	private ValueEquatable[] glyphs;

	private bool isEmbedded;

	private bool applyStyle;

	private double fontSize;

	private readonly ITextStyle style;

	private IGraphicsState initialMatrix;

	private IGraphicsState transform;

	private GlyphRunBase resolved;

	private IFontDefinition fontDefinition;

	public TextRun(FontFile font, string text, ValueEquatable[] glyphs, byte[] glyphCodes, int charCount, double baseScale, Hashtable glyphTable, double spacing, FontFlags flags, double fontSize, IGraphicsState transform, bool isEmbedded, bool applyStyle, IFontDefinition fontDefinition, TextOptions options)
	{
		if (font == null)
		{
			throw new ArgumentNullException("orgFont");
		}
		if (glyphCodes == null)
		{
			throw new ArgumentNullException("bin");
		}
		this.font = font;
		// The run keeps its own clone of the font's style, and every style-dependent getter below
		// reads from this clone.
		style = (ITextStyle)font.__n0e17daca5f3e175f448bacac().Clone();
		initialMatrix = font.__n1a6562590ef19d1045d06c40().__nf5ca38f748a1d6eaf726b8a4();
		this.transform = transform;
		this.baseScale = baseScale;
		this.flags = flags;
		this.glyphTable = glyphTable;
		this.spacing = spacing;
		this.text = text;
		this.glyphCodes = glyphCodes;
		this.charCount = charCount;
		this.glyphs = glyphs;
		this.fontSize = fontSize;
		this.isEmbedded = isEmbedded;
		this.applyStyle = applyStyle;
		this.fontDefinition = fontDefinition;
		ajdp = options;
	}

	public TextOptions Options()
	{
		return ajdp;
	}

	public GlyphRunBase Resolve()
	{
		// Built on the first call and cached, so later calls return the same instance.
		if (resolved == null)
		{
			resolved = GlyphRunFactory.ahtc(font, fontDefinition, text, glyphs, glyphCodes, charCount, baseScale, glyphTable, flags, spacing, fontSize, isEmbedded, expendSpacer: true, ajdp);
		}
		return resolved;
	}

	public string Text()
	{
		return text;
	}

	public byte[] GlyphCodes()
	{
		return glyphCodes;
	}

	public ValueEquatable[] Glyphs()
	{
		return glyphs;
	}

	public int CharCount()
	{
		return charCount;
	}

	public IFontDefinition RenderContext()
	{
		return fontDefinition;
	}

	public double Scale()
	{
		return style.Kerning();
	}

	public bool IsEmbedded()
	{
		return isEmbedded;
	}

	public Hashtable GlyphTable()
	{
		return glyphTable;
	}

	public double Width()
	{
		double total = 0.0;
		double pending = 0.0;
		IGlyphSource previous = null;
		// Each glyph's advance waits in pending until the next glyph arrives. Then the previous
		// glyph's extra width is added, plus its Height for code 32. Two glyphs with advances 500
		// and 300 and extra width 10 each give 820. A glyph whose advance leaves pending at zero
		// or below is not flushed, so its extra width is skipped.
		foreach (IGlyphSource item in EnumerateGlyphs())
		{
			if (pending > 0.0)
			{
				if (previous.__n6b51d431df5d7f141cbececc() == 32)
				{
					pending += previous.Height() + previous.Width();
				}
				else
				{
					pending += previous.Width();
				}
				total += pending;
				pending = 0.0;
			}
			pending += item.GetGlyph().amyg;
			previous = item;
		}
		// For a final code 32 glyph only Height is added, not Width.
		if (previous != null)
		{
			if (previous.__n6b51d431df5d7f141cbececc() == 32)
			{
				pending += previous.Height();
			}
			else
			{
				pending += previous.Width();
			}
			total += pending;
		}
		return total;
	}

	public double Height()
	{
		double total = 0.0;
		// Sums amyh over every glyph, so an empty run gives 0.
		foreach (IGlyphSource item in EnumerateGlyphs())
		{
			total += item.GetGlyph().amyh;
		}
		return total;
	}

	public FontFlags Flags()
	{
		return flags;
	}

	public IGraphicsState TextMatrix()
	{
		return style.__n5316ca1c5ddca8e6ceccfce5();
	}

	public IGraphicsState RenderMatrix()
	{
		return style.LineMatrix();
	}

	public double Spacing()
	{
		if (!applyStyle)
		{
			return spacing;
		}
		// With the style applied, spacing 2, line width 1 and Leading 50 give (2 + 1) * 0.5 = 1.5.
		double value = spacing;
		value += style.GetLineWidth();
		return value * (style.Leading() / 100.0);
	}

	public double FontSize()
	{
		if (!applyStyle)
		{
			return fontSize;
		}
		// A fontSize of 12000 with Kerning 10 and Leading 100 gives 12000 / 1000 * 10 * 1 = 120.
		double value = fontSize;
		value = value * 1.0 / 1000.0 * style.Kerning();
		return value * (style.Leading() / 100.0);
	}

	public IGlyphEnumerable EnumerateGlyphs()
	{
		return new GlyphEnumerable(this);
	}

	public IGlyphSource GetGlyph(int index)
	{
		int code = 0;
		// The code is read big-endian from CharCount bytes starting at index * CharCount, so with
		// CharCount 2 the bytes 0x12, 0x34 become 0x1234. Past the end of the array the code stays
		// 0.
		if (index * CharCount() < GlyphCodes().Length)
		{
			for (int i = 0; i < CharCount(); i++)
			{
				code = GlyphCodes()[i + index * CharCount()] << 8 * (CharCount() - i - 1) | code;
			}
		}
		GlyphMetrics3 metrics = GlyphMetrics3.amyf;
		double adjustWidth = style.GetLineWidth();
		double rise = style.Rise();
		// Codes not in the table keep the default metrics; known codes are copied with their
		// fourth value lowered by the style's Rise.
		if (GlyphTable().ContainsKey(code))
		{
			metrics = (GlyphMetrics3)GlyphTable()[code];
			metrics = new GlyphMetrics3(metrics.amyg, metrics.amyh, metrics.amyi, metrics.amyj - rise);
		}
		if (applyStyle)
		{
			adjustWidth = style.GetLineWidth();
			// Only a single-byte space gets the extra HorizontalScale. Both the advance and the
			// extra width are then scaled by Leading as a percentage.
			if (Text()[index] == ' ' && CharCount() == 1)
			{
				adjustWidth += style.HorizontalScale();
			}
			metrics.amyg = metrics.amyg * (style.Leading() / 100.0);
			adjustWidth *= style.Leading() / 100.0;
		}
		// The extra width becomes the glyph's Width and HorizontalScale becomes its Height, which
		// Width() above adds after spaces.
		return new PositionedGlyph(index, code, Text()[index], Glyphs()[index], metrics, adjustWidth, style.HorizontalScale());
	}

	public override string ToString()
	{
		return Text();
	}

	internal class GlyphEnumerable : IGlyphEnumerable
	{
		private GlyphRunBase run;

		public GlyphEnumerable(GlyphRunBase run)
		{
			this.run = run;
		}

		public IEnumerator GetEnumerator()
		{
			return new GlyphEnumerator(run);
		}
	}

	internal struct PositionedGlyph : IGlyphSource
	{
		private char symbol;

		private ValueEquatable point;

		private GlyphMetrics3 metrics;

		private double width;

		private double height;

		private int ordinal;

		private int code;

		public PositionedGlyph(int ordinal, int code, char symbol, ValueEquatable point, GlyphMetrics3 metrics, double width, double height)
		{
			this.symbol = symbol;
			this.point = point;
			this.metrics = metrics;
			this.width = width;
			this.ordinal = ordinal;
			this.code = code;
			this.height = height;
		}

		public char GetSymbol()
		{
			return symbol;
		}

		public ValueEquatable GetPoint()
		{
			return point;
		}

		public GlyphMetrics3 GetGlyph()
		{
			return metrics;
		}

		public double Width()
		{
			return width;
		}

		public double Height()
		{
			return height;
		}

		public int __n6b51d431df5d7f141cbececc()
		{
			return code;
		}

		public int Ordinal()
		{
			return ordinal;
		}
	}

	internal class GlyphEnumerator : IEnumerator
	{
		private GlyphRunBase run;

		private int position;

		private IGlyphSource current;

		public GlyphEnumerator(GlyphRunBase run)
		{
			this.run = run;
		}

		public bool MoveNext()
		{
			// Uses the same bound as GetGlyph, so enumeration stops at the first position whose
			// bytes would start past the array end.
			if (position * run.CharCount() >= run.GlyphCodes().Length)
			{
				return false;
			}
			current = run.GetGlyph(position);
			position++;
			return true;
		}

		/// <summary>
		/// Rewinds the position only, so the next MoveNext starts again at glyph 0.
		/// </summary>
		public void Reset()
		{
			position = 0;
		}

		object IEnumerator.Current => current;
	}
}
