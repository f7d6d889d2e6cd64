internal partial class TextRun4 : FontMetrics2
{
	private readonly FontSource fontSource;

	private readonly string text;

	/// <summary>
	/// Holds the raw codes of the run, BytesPerChar bytes per glyph, read by GetGlyph.
	/// </summary>
	private readonly byte[] charCodes;

	private readonly System.Collections.Hashtable metrics;

	private readonly double characterSpacing;

	private readonly double baseSize;

	private readonly LanvoDex.General.Render.ViewLayer.Entities.FontFlags flags;

	private int bytesPerChar;

	private CharFont[] fonts;

	private bool isVertical;

	private bool useLayerState;

	private double offset;

	private readonly ILayer layer;

	private Matrix2 fontMatrix;

	private Matrix2 transform;

	private FontMetrics2 result;

	private FontDescriptor context;

	public TextRun4(FontSource source, string runText, CharFont[] runFonts, byte[] codes, int codeLength, double size, System.Collections.Hashtable glyphMetrics, double spacing, LanvoDex.General.Render.ViewLayer.Entities.FontFlags fontFlags, double runOffset, Matrix2 runTransform, bool vertical, bool applyLayerState, FontDescriptor descriptor, FontCache parent)
	{
		// Only the source and the codes are checked; the other arguments are stored as given.
		if (source == null || codes == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		fontSource = source;
		// All layer-based properties read this Clone rather than the source's layer.
		layer = (ILayer)source.__n39fa9ec190eee7b6f4dff110().Clone();
		fontMatrix = source.__nd029fa3a95e174a19934857f().__n9f14025af0065b30e47e23eb();
		transform = runTransform;
		baseSize = size;
		flags = fontFlags;
		metrics = glyphMetrics;
		characterSpacing = spacing;
		text = runText;
		charCodes = codes;
		bytesPerChar = codeLength;
		fonts = runFonts;
		offset = runOffset;
		isVertical = vertical;
		useLayerState = applyLayerState;
		context = descriptor;
		parentContext = parent;
	}

	public FontCache Parent
	{
		get
		{
			return parentContext;
		}
	}

	public FontMetrics2 GetResult
	{
		get
		{
			// The result is built on first access and cached. Later reads return the same object.
			if (result == null)
			{
				result = GraphicsFactory.alls(fontSource, context, text, fonts, charCodes, bytesPerChar, baseSize, metrics, flags, characterSpacing, offset, isVertical, true, parentContext);
			}
			return result;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
	}

	public byte[] CharCodes
	{
		get
		{
			return charCodes;
		}
	}

	public CharFont[] Fonts
	{
		get
		{
			return fonts;
		}
	}

	public int BytesPerChar
	{
		get
		{
			return bytesPerChar;
		}
	}

	public FontDescriptor Context
	{
		get
		{
			return context;
		}
	}

	public double FontSize
	{
		get
		{
			return layer.__n785f3ec7eb32f30b90cd0fcf();
		}
	}

	public bool IsVertical
	{
		get
		{
			return isVertical;
		}
	}

	public System.Collections.Hashtable Metrics
	{
		get
		{
			return metrics;
		}
	}

	public double TotalWidth
	{
		get
		{
			// Adds each glyph's Style.arkc and Left, plus its Top when its code is 32. A glyph's
			// Left and Top are held in pending until the next glyph or the end. For glyphs coded
			// 65 and 32, with arkc 5 and 3, Left 1 and Top 2, the total is (5+1)+(3+1+2)=12. An
			// empty run gives 0.
			double total = 0d;
			double pending = 0d;
			ICharacterInfo previous = null;
			foreach (ICharacterInfo glyph in Glyphs)
			{
				if (pending > 0d)
				{
					if (previous.__n6b51d431df5d7f141cbececc == 32)
					{
						pending += previous.Top + previous.Left;
					}
					else
					{
						pending += previous.Left;
					}
					total += pending;
					pending = 0d;
				}
				pending += glyph.Style.arkc;
				previous = glyph;
			}
			if (previous != null)
			{
				if (previous.__n6b51d431df5d7f141cbececc == 32)
				{
					pending += previous.Top;
					pending += previous.Left;
				}
				else
				{
					pending += previous.Left;
				}
				total += pending;
				pending = 0d;
			}
			return total;
		}
	}

	public double TotalHeight
	{
		get
		{
			double total = 0d;
			foreach (ICharacterInfo glyph in Glyphs)
			{
				// Simple sum of arkd over all glyphs; 0 for an empty run.
				total += glyph.Style.arkd;
			}
			return total;
		}
	}

	public LanvoDex.General.Render.ViewLayer.Entities.FontFlags Flags
	{
		get
		{
			return flags;
		}
	}

	public Matrix2 Font
	{
		get
		{
			return layer.__n59e19706d51d39f66711c265();
		}
	}

	public Matrix2 FallbackFont
	{
		get
		{
			return layer.__n35135aaa6cc23891b40cb3f3();
		}
	}

	public double EffectiveSpacing
	{
		get
		{
			// The layer value is added, then the sum is scaled by the layer factor divided by 100.
			// For example, spacing 1, a layer value of 0.5 and a factor of 80 give 1.5 × 0.8 =
			// 1.2.
			if (useLayerState)
			{
				double num = characterSpacing;
				num += layer.__nf5ca38f748a1d6eaf726b8a4();
				return num * ((double)layer.__n6f4b6612125fb3a0daecd279() / 100d);
			}
			return characterSpacing;
		}
	}

	public double EffectiveOffset
	{
		get
		{
			if (useLayerState)
			{
				double num = offset;
				// The offset is read per 1000 units of FontSize. For example, 500 at size 12 with
				// a factor of 100 gives 6.
				num = num / 1000d * layer.__n785f3ec7eb32f30b90cd0fcf();
				return num * ((double)layer.__n6f4b6612125fb3a0daecd279() / 100d);
			}
			double num2 = offset;
			return num2;
		}
	}

	public IGlyphEnumerable Glyphs
	{
		get
		{
			return new GlyphEnumerable(this);
		}
	}

	public ICharacterInfo GetGlyph(int index)
	{
		int code = 0;
		GlyphBox box;
		double advance;
		double rise;
		// The code is assembled big-endian from BytesPerChar bytes. For example, bytes 0x01, 0x02
		// give 0x0102 = 258. An index past the bytes leaves the code at 0.
		if (index * BytesPerChar < CharCodes.Length)
		{
			for (int i = 0; i < BytesPerChar; i++)
			{
				code = CharCodes[i + index * BytesPerChar] << 8 * (BytesPerChar - i - 1) | code;
			}
		}
		box = GlyphBox.arkb;
		advance = layer.__nf5ca38f748a1d6eaf726b8a4();
		rise = layer.__n5f9c4ab08cac7457e9111a30();
		// The Hashtable is looked up with a boxed int, so only int keys match. A hit copies the
		// box with its fourth value lowered by rise.
		if (Metrics.Contains(code))
		{
			box = (GlyphBox)Metrics[code];
			box = new GlyphBox(box.arkc, box.arkd, box.arke, box.arkf - rise);
		}
		if (useLayerState)
		{
			advance = layer.__nf5ca38f748a1d6eaf726b8a4();
			// Extra advance is added only for a single-byte space. The box width and the advance
			// then share the same factor / 100 scaling.
			if (Text[index] == ' ' && BytesPerChar == 1)
			{
				advance += layer.__n670671cd97404156226e5079();
			}
			box.arkc = box.arkc * ((double)layer.__n6f4b6612125fb3a0daecd279() / 100d);
			advance *= (double)layer.__n6f4b6612125fb3a0daecd279() / 100d;
		}
		// Text and Fonts are indexed by glyph index, so both need an entry for every enumerated
		// glyph.
		return new TextRun4.Glyph(index, code, Text[index], Fonts[index], box, advance, layer.__n670671cd97404156226e5079());
	}

	public override string ToString()
	{
		return Text;
	}

	internal class GlyphEnumerable : IGlyphEnumerable
	{
		private FontMetrics2 source;

		public GlyphEnumerable(FontMetrics2 run)
		{
			source = run;
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new GlyphEnumerator(source);
		}
	}

	internal struct Glyph : ICharacterInfo
	{
		private char symbol;

		private CharFont font;

		private GlyphBox box;

		/// <summary>
		/// Receives the advance computed in GetGlyph, which TotalWidth adds for every glyph.
		/// </summary>
		private double left;

		/// <summary>
		/// Receives the layer value that TotalWidth adds only for code 32.
		/// </summary>
		private double top;

		private int column;

		private int code;

		public Glyph(int glyphColumn, int glyphCode, char glyphSymbol, CharFont glyphFont, GlyphBox glyphBox, double glyphLeft, double glyphTop)
		{
			symbol = glyphSymbol;
			font = glyphFont;
			box = glyphBox;
			left = glyphLeft;
			column = glyphColumn;
			code = glyphCode;
			top = glyphTop;
		}

		public char Symbol
		{
			get
			{
				return symbol;
			}
		}

		public CharFont Location
		{
			get
			{
				return font;
			}
		}

		public GlyphBox Style
		{
			get
			{
				return box;
			}
		}

		public double Left
		{
			get
			{
				return left;
			}
		}

		public double Top
		{
			get
			{
				return top;
			}
		}

		public int __n6b51d431df5d7f141cbececc
		{
			get
			{
				return code;
			}
		}

		public int Column
		{
			get
			{
				return column;
			}
		}
	}

	internal class GlyphEnumerator : System.Collections.IEnumerator
	{
		private FontMetrics2 source;

		private int index;

		private ICharacterInfo current;

		public GlyphEnumerator(FontMetrics2 run)
		{
			source = run;
		}

		public bool MoveNext()
		{
			// The end is measured against ToString(), which for TextRun4 is Text, rather than
			// CharCodes. For example, with 2 bytes per glyph and 4 characters of text, glyphs 0
			// and 1 are produced.
			if (index * source.BytesPerChar >= source.ToString().Length)
			{
				return false;
			}
			current = source.GetGlyph(index);
			index++;
			return true;
		}

		public void Reset()
		{
			// Only the index is reset. Current keeps the last glyph until MoveNext runs again, and
			// it is null before the first MoveNext.
			index = 0;
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{
				return current;
			}
		}
	}
}
