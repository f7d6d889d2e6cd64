/*
 * Represents a run of encoded text and computes its glyphs and measurements on demand. The bytes
 * are read BytesPerChar at a time into glyph codes. Each code is looked up in the kerning table
 * for its bounds and then adjusted by the style captured at construction. Glyphs returns a fresh
 * sequence whose enumerator calls GetGlyph index by index, and TotalWidth and TotalHeight sum over
 * that sequence. Resolved builds a resolved run once and caches it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.Primitives;

internal class TextRun : TextRunBase
{
	/// <summary>
	/// The document, its style clone and its current graphics-state matrix are taken here.
	/// FontSize, Transform and the spacing values then come from that style clone, not from the
	/// fontSize or transform arguments.
	/// </summary>
	public TextRun(Document3 document, string text, FontResource[] fonts, byte[] bytes, int bytesPerChar, double fontSize, Hashtable kerningTable, double width, FontFlags flags, double height, LayerValue transform, bool isVertical, bool applyStyle, Document2 layout, RenderOptions options)
	{
		if (document == null)
		{
			throw new ArgumentNullException(ArgumentNames.PDFFont);
		}
		if (bytes == null)
		{
			throw new ArgumentNullException(ArgumentNames.GlyphSet);
		}
		this.document = document;
		this.style = (ILayerStyle)document.Style.Clone();
		this.documentTransform = document.GraphicsState.Matrix;
		this.transform = transform;
		this.fontSize = fontSize;
		this.flags = flags;
		this.kerningTable = kerningTable;
		this.width = width;
		this.text = text;
		this.bytes = bytes;
		this.bytesPerChar = bytesPerChar;
		this.fonts = fonts;
		this.height = height;
		this.isVertical = isVertical;
		this.applyStyle = applyStyle;
		this.layout = layout;
		this.options = options;
	}

	public RenderOptions Options
	{
		get
		{
			return this.options;
		}
	}

	public TextRunBase Resolved
	{
		get
		{
			// Resolved on first access and reused afterward. It always passes true for applying
			// style, whatever this run's applyStyle flag is.
			if (this.resolved == null)
			{
				this.resolved = TextRunResolver.Resolve(this.document, this.layout, this.text, this.fonts, this.bytes, this.bytesPerChar, this.fontSize, this.kerningTable, this.flags, this.width, this.height, this.isVertical, true, this.options);
			}
			return this.resolved;
		}
	}

	public string Text
	{
		get
		{
			return this.text;
		}
	}

	public byte[] Bytes
	{
		get
		{
			return this.bytes;
		}
	}

	public FontResource[] Fonts
	{
		get
		{
			return this.fonts;
		}
	}

	public int BytesPerChar
	{
		get
		{
			return this.bytesPerChar;
		}
	}

	public Document2 Layout
	{
		get
		{
			return this.layout;
		}
	}

	public double FontSize
	{
		get
		{
			return this.style.FontSize;
		}
	}

	public bool IsVertical
	{
		get
		{
			return this.isVertical;
		}
	}

	public Hashtable KerningTable
	{
		get
		{
			return this.kerningTable;
		}
	}

	/// <summary>
	/// Each glyph contributes its bounds width plus its Width, and a glyph with code 32 also adds
	/// its Offset. For example, two non-32 glyphs with bounds 500 and 400 and Width 10 give 510 +
	/// 410 = 920. The previous glyph's spacing is added only when the running width is positive, so
	/// a glyph whose bounds width is zero gets no spacing unless it is last.
	/// </summary>
	public double TotalWidth
	{
		get
		{
			double num = 0.0;
			double num2 = 0.0;
			IGlyph previous = null;
			foreach (IGlyph glyph in this.Glyphs)
			{
				if (num2 > 0.0)
				{
					if (previous.Code == 32)
					{
						num2 += previous.Offset + previous.Width;
					}
					else
					{
						num2 += previous.Width;
					}
					num += num2;
					num2 = 0.0;
				}
				num2 += glyph.Bounds.Width;
				previous = glyph;
			}
			// The final glyph's spacing is added after the loop, because the loop adds each
			// glyph's spacing only when the next glyph arrives.
			if (previous != null)
			{
				if (previous.Code == 32)
				{
					num2 += previous.Offset;
					num2 += previous.Width;
				}
				else
				{
					num2 += previous.Width;
				}
				num += num2;
			}
			return num;
		}
	}

	public double TotalHeight
	{
		get
		{
			double num = 0.0;
			foreach (IGlyph glyph in this.Glyphs)
			{
				num += glyph.Bounds.Height;
			}
			return num;
		}
	}

	public FontFlags Flags
	{
		get
		{
			return this.flags;
		}
	}

	public LayerValue Transform
	{
		get
		{
			return this.style.Transform;
		}
	}

	public LayerValue BaseTransform
	{
		get
		{
			return this.style.BaseTransform;
		}
	}

	/// <summary>
	/// With style applied, character spacing is added before horizontal scaling. For example, width
	/// 500, spacing 2 and scaling 50 give 502 × 0.5 = 251.
	/// </summary>
	public double ScaledWidth
	{
		get
		{
			if (!this.applyStyle)
			{
				return this.width;
			}
			double num = this.width;
			num += this.style.CharacterSpacing;
			return num * ((double)this.style.HorizontalScaling / 100.0);
		}
	}

	/// <summary>
	/// The height is treated as thousandths of the font size and then multiplied by the horizontal
	/// scaling. For example, 700 / 1000 × 12 at scaling 100 gives 8.4.
	/// </summary>
	public double ScaledHeight
	{
		get
		{
			if (!this.applyStyle)
			{
				return this.height;
			}
			double num = this.height;
			num = num / 1000.0 * this.style.FontSize;
			return num * ((double)this.style.HorizontalScaling / 100.0);
		}
	}

	/// <summary>
	/// A new sequence is built on each access, so each enumeration recomputes every glyph.
	/// </summary>
	public IGlyphSequence Glyphs
	{
		get
		{
			return new GlyphSequence(this);
		}
	}

	/// <summary>
	/// Text and Fonts must have an entry at index. Bytes shorter than index × BytesPerChar leave
	/// the code at 0.
	/// </summary>
	public IGlyph GetGlyph(int index)
	{
		int num = 0;
		if (index * this.BytesPerChar < this.Bytes.Length)
		{
			for (int i = 0; i < this.BytesPerChar; i++)
			{
				// Bytes are combined big-endian. With BytesPerChar 2, the bytes 0x01 and 0x02 give
				// 0x0102, which is 258.
				num = ((int)this.Bytes[i + index * this.BytesPerChar] << 8 * (this.BytesPerChar - i - 1)) | num;
			}
		}
		GlyphBounds bounds = GlyphBounds.Empty;
		double spacing = this.style.CharacterSpacing;
		double rise = this.style.Rise;
		// Only codes in the kerning table get bounds, shifted down by the text rise. Any other
		// code keeps GlyphBounds.Empty.
		if (this.KerningTable.Contains(num))
		{
			bounds = (GlyphBounds)this.KerningTable[num];
			bounds = new GlyphBounds(bounds.Width, bounds.Height, bounds.X, bounds.Y - rise);
		}
		if (this.applyStyle)
		{
			spacing = this.style.CharacterSpacing;
			// Word spacing is added only for a space in single-byte text. Without style applied,
			// spacing stays unscaled character spacing.
			if (this.Text[index] == ' ' && this.BytesPerChar == 1)
			{
				spacing += this.style.WordSpacing;
			}
			bounds.Width = bounds.Width * (this.style.HorizontalScaling / 100.0);
			spacing *= this.style.HorizontalScaling / 100.0;
		}
		return new Glyph(index, num, this.Text[index], this.Fonts[index], bounds, spacing, this.style.WordSpacing);
	}

	public override string ToString()
	{
		return this.Text;
	}

	private readonly Document3 document;

	private readonly string text;

	private readonly byte[] bytes;

	private readonly Hashtable kerningTable;

	private readonly double width;

	private readonly double fontSize;

	private readonly FontFlags flags;

	private int bytesPerChar;

	private FontResource[] fonts;

	private bool isVertical;

	private bool applyStyle;

	private double height;

	private readonly ILayerStyle style;

	private LayerValue documentTransform;

	private LayerValue transform;

	private TextRunBase resolved;

	private Document2 layout;

	private RenderOptions options;

	internal class GlyphSequence : IGlyphSequence
	{
		public GlyphSequence(TextRunBase run)
		{
			this.run = run;
		}

		public IEnumerator GetEnumerator()
		{
			return new GlyphEnumerator(this.run);
		}

		private TextRunBase run;
	}

	/// <summary>
	/// GetGlyph passes the glyph's spacing as width and the style's word spacing as offset, and the
	/// glyph's own size is held in Bounds.
	/// </summary>
	internal struct Glyph : IGlyph
	{
		public Glyph(int index, int code, char character, FontResource font, GlyphBounds bounds, double width, double offset)
		{
			this.character = character;
			this.font = font;
			this.bounds = bounds;
			this.width = width;
			this.index = index;
			this.code = code;
			this.offset = offset;
		}

		public char Character
		{
			get
			{
				return this.character;
			}
		}

		public FontResource Font
		{
			get
			{
				return this.font;
			}
		}

		public GlyphBounds Bounds
		{
			get
			{
				return this.bounds;
			}
		}

		public double Width
		{
			get
			{
				return this.width;
			}
		}

		public double Offset
		{
			get
			{
				return this.offset;
			}
		}

		public int Code
		{
			get
			{
				return this.code;
			}
		}

		public int Index
		{
			get
			{
				return this.index;
			}
		}

		private char character;

		private FontResource font;

		private GlyphBounds bounds;

		private double width;

		private double offset;

		private int index;

		private int code;
	}

	internal class GlyphEnumerator : IEnumerator
	{
		public GlyphEnumerator(TextRunBase run)
		{
			this.run = run;
		}

		/// <summary>
		/// Iteration stops once position × BytesPerChar reaches the length of the run's ToString()
		/// text. Current stays null until the first successful MoveNext.
		/// </summary>
		public bool MoveNext()
		{
			if (this.position * this.run.BytesPerChar >= this.run.ToString().Length)
			{
				return false;
			}
			this.current = this.run.GetGlyph(this.position);
			this.position++;
			return true;
		}

		public void Reset()
		{
			this.position = 0;
		}

		object IEnumerator.Current
		{
			get
			{
				return this.current;
			}
		}

		private TextRunBase run;

		private int position;

		private IGlyph current;
	}
}
