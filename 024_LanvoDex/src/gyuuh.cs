/*
 * Provides numeric ranges that test membership with a tolerance and clamp values, a holder for
 * font properties with defaults, two writers that gather bytes as ASCII text, a reader that lists
 * the fonts in a TrueType collection, and a kern table parser. The range classes test Contains
 * against the fixed base and extent, but Normalize adds an offset and clamps against the
 * changeable current base and extent. Both use tolerances from AppSettings.Instance. The writers
 * must be reset by __n0e17daca5f3e175f448bacac before characters are appended, and Flush publishes
 * the gathered text.
 */
using System;

internal class Segment : INumericRange
{
	/// <summary>
	/// baseValue and extent are set only by the constructor and are read only by Contains;
	/// currentBase and currentExtent start equal to them and can be changed later.
	/// </summary>
	private double baseValue;
	private double extent;
	private double currentBase;
	private double currentExtent;
	/// <summary>
	/// Defaults to 0 and is added to every value before Normalize clamps it.
	/// </summary>
	private double offset;

	public Segment(double baseValue, double extent)
	{
		this.baseValue = baseValue;
		this.extent = extent;
		this.currentBase = baseValue;
		this.currentExtent = extent;
	}

	public double BaseValue
	{
		get
		{
			return this.baseValue;
		}
	}

	public double Extent
	{
		get
		{
			return this.extent;
		}
	}

	public double CurrentBase
	{
		get
		{
			return this.currentBase;
		}
		set
		{
			this.currentBase = value;
		}
	}

	public double Offset
	{
		get
		{
			return this.offset;
		}
		set
		{
			this.offset = value;
		}
	}

	public double CurrentExtent
	{
		get
		{
			return this.currentExtent;
		}
		set
		{
			this.currentExtent = value;
		}
	}

	/// <summary>
	/// The first test accepts [base - Limit, base + extent + Limit], which covers a positive
	/// extent. The second covers a negative extent: with base 10, extent -4 and Limit 0.5, 5.6
	/// fails the first test (5.6 &lt; 9.5) but passes 5.6 &lt;= 10.5 and 5.6 &gt;= 5.5.
	/// </summary>
	public bool Contains(double value)
	{
		if (value >= this.baseValue - AppSettings.Instance.Limit && value <= this.baseValue + this.extent + AppSettings.Instance.Limit)
		{
			return true;
		}
		if (value <= this.baseValue + AppSettings.Instance.Limit)
		{
			return value >= this.baseValue + this.extent - AppSettings.Instance.Limit;
		}
		return false;
	}

	/// <summary>
	/// With a positive current extent, a result outside the range is pulled just inside it by
	/// Precision. For example, base 0, extent 10, offset 2 and value 9.5 give 11.5, which is
	/// returned as 10 - Precision. A result already inside is returned unchanged. A zero extent
	/// takes the negative branch.
	/// </summary>
	public double Normalize(double value)
	{
		double result = value + this.offset;
		if (this.currentExtent > 0.0)
		{
			if (result > this.currentBase + this.currentExtent)
			{
				result = this.currentBase + this.currentExtent - AppSettings.Instance.Precision;
			}
			else if (result < this.currentBase)
			{
				result = this.currentBase + AppSettings.Instance.Precision;
			}
		}
		else
		{
			// With a negative extent the range runs from base + extent up to base. Both checks run
			// in turn, so with a zero extent every value ends at base - Precision.
			if (result < this.currentBase + this.currentExtent)
			{
				result = this.currentBase + this.currentExtent + AppSettings.Instance.Precision;
			}
			if (result > this.currentBase)
			{
				result = this.currentBase - AppSettings.Instance.Precision;
			}
		}
		return result;
	}
}

/// <summary>
/// Holds the same fields and the same Contains and Normalize logic as Segment, so the two give
/// equal results for equal inputs.
/// </summary>
internal class PathSegment : INumericRange
{
	private double baseValue;
	private double currentBase;
	private double currentExtent;
	private double offset;
	private double extent;

	public PathSegment(double baseValue, double extent)
	{
		this.baseValue = baseValue;
		this.extent = extent;
		this.currentBase = baseValue;
		this.currentExtent = extent;
	}

	public double BaseValue
	{
		get
		{
			return this.baseValue;
		}
	}

	public double Extent
	{
		get
		{
			return this.extent;
		}
	}

	public double CurrentBase
	{
		get
		{
			return this.currentBase;
		}
		set
		{
			this.currentBase = value;
		}
	}

	public double Offset
	{
		get
		{
			return this.offset;
		}
		set
		{
			this.offset = value;
		}
	}

	public double CurrentExtent
	{
		get
		{
			return this.currentExtent;
		}
		set
		{
			this.currentExtent = value;
		}
	}

	public bool Contains(double value)
	{
		if (value >= this.baseValue - AppSettings.Instance.Limit && value <= this.baseValue + this.extent + AppSettings.Instance.Limit)
		{
			return true;
		}
		if (value <= this.baseValue + AppSettings.Instance.Limit)
		{
			return value >= this.baseValue + this.extent - AppSettings.Instance.Limit;
		}
		return false;
	}

	public double Normalize(double value)
	{
		double result = value + this.offset;
		if (this.currentExtent > 0.0)
		{
			if (result > this.currentBase + this.currentExtent)
			{
				result = this.currentBase + this.currentExtent - AppSettings.Instance.Precision;
			}
			else if (result < this.currentBase)
			{
				result = this.currentBase + AppSettings.Instance.Precision;
			}
		}
		else
		{
			if (result < this.currentBase + this.currentExtent)
			{
				result = this.currentBase + this.currentExtent + AppSettings.Instance.Precision;
			}
			if (result > this.currentBase)
			{
				result = this.currentBase - AppSettings.Instance.Precision;
			}
		}
		return result;
	}
}

/// <summary>
/// The constructor gives every object-typed member a fresh instance, except fontName and fontData,
/// so those getters return non-null until a setter replaces them.
/// </summary>
internal class FontResource
{
	private FontMetrics2 metrics;
	private EncodingMap2 encodingMap;
	private string fontName;
	[Obsolete("please use Type1Font.Encoding instead")]
	private EncodingMap legacyEncoding;
	private int glyphCount;
	private int flags;
	private DoubleArrayHolder matrix;
	private NumericBuffer widths;
	private int ascent;
	private FontBoundingBox bounds;
	private double weight;
	private FontDescriptor5 descriptor;
	private ResourceTable2 charMap;
	private byte[] fontData;

	public FontResource()
	{
		this.metrics = new FontMetrics2();
		this.encodingMap = new EncodingMap2();
		this.legacyEncoding = new EncodingMap();
		this.matrix = new DoubleArrayHolder();
		this.widths = new NumericBuffer();
		this.bounds = new FontBoundingBox();
		this.descriptor = new FontDescriptor5();
		this.charMap = new ResourceTable2();
		// Starts as the six-element identity affine transform, so there is no scaling or shift
		// until it is replaced.
		this.matrix.Values = new double[6] { 1.0, 0.0, 0.0, 1.0, 0.0, 0.0 };
		// Widths starts as four zeros.
		this.widths.Values = new double[4];
	}

	public byte[] FontData
	{
		get
		{
			return this.fontData;
		}
		set
		{
			this.fontData = value;
		}
	}

	public FontMetrics2 Metrics
	{
		get
		{
			return this.metrics;
		}
		set
		{
			this.metrics = value;
		}
	}

	public EncodingMap2 EncodingMap
	{
		get
		{
			return this.encodingMap;
		}
		set
		{
			this.encodingMap = value;
		}
	}

	public string FontName
	{
		get
		{
			return this.fontName;
		}
		set
		{
			this.fontName = value;
		}
	}

	public EncodingMap LegacyEncoding
	{
		get
		{
			return this.legacyEncoding;
		}
		set
		{
			this.legacyEncoding = value;
		}
	}

	public int GlyphCount
	{
		get
		{
			return this.glyphCount;
		}
		set
		{
			this.glyphCount = value;
		}
	}

	public int Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	public DoubleArrayHolder Matrix
	{
		get
		{
			return this.matrix;
		}
		set
		{
			this.matrix = value;
		}
	}

	public NumericBuffer Widths
	{
		get
		{
			return this.widths;
		}
		set
		{
			this.widths = value;
		}
	}

	public int Ascent
	{
		get
		{
			return this.ascent;
		}
		set
		{
			this.ascent = value;
		}
	}

	public FontBoundingBox Bounds
	{
		get
		{
			return this.bounds;
		}
		set
		{
			this.bounds = value;
		}
	}

	public double Weight
	{
		get
		{
			return this.weight;
		}
		set
		{
			this.weight = value;
		}
	}

	public FontDescriptor5 Descriptor
	{
		get
		{
			return this.descriptor;
		}
		set
		{
			this.descriptor = value;
		}
	}

	public ResourceTable2 CharMap
	{
		get
		{
			return this.charMap;
		}
		set
		{
			this.charMap = value;
		}
	}
}

internal class AsciiTextWriter : ContainerBase, IObjectVisitor
{
	private string text;
	private System.Text.StringBuilder buffer;

	public AsciiTextWriter(DocumentContext context, ContainerBase parent)
		: base(context, parent)
	{
		// Suffixes and prefixes hold the ASCII bytes of strings returned by PdfNamedAction.b. This
		// writer registers one suffix, three prefixes and no child nodes.
		int key = 9;
		base.suffixes = new byte[1][]
		{
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))
		};
		base.prefixes = new byte[3][]
		{
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))
		};
		this.SetChildren(new PatternNode[0]);
	}

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}

	/// <summary>
	/// buffer is created only here, so this must run before AppendChar or Flush, both of which
	/// dereference it.
	/// </summary>
	public override void __n0e17daca5f3e175f448bacac()
	{
		this.text = null;
		this.buffer = new System.Text.StringBuilder();
		base.ResetState();
	}

	/// <summary>
	/// Decodes the single byte at index with .NET's ASCII encoding, which turns bytes above 127
	/// into '?', then advances the cursor past it.
	/// </summary>
	protected override void AppendChar(int index)
	{
		this.buffer.Append(System.Text.Encoding.ASCII.GetString(new byte[1]
		{
			base.data[index]
		}));
		base.AdvanceCursor(index);
	}

	public override void WriteObject(object value)
	{
		base.__n5feceb66ffc86f38d952786c(value);
	}

	/// <summary>
	/// Text is set before the owner is notified, so the owner sees the finished string. The buffer
	/// is not cleared, so a later Flush without a reset repeats the earlier characters.
	/// </summary>
	protected override void Flush()
	{
		this.text = this.buffer.ToString();
		base.NotifyOwnerChanged();
	}
}

internal class AsciiTokenWriter : ContainerBase, IObjectVisitor
{
	private string text;
	private System.Text.StringBuilder buffer;

	public AsciiTokenWriter(DocumentContext context, ContainerBase parent)
		: base(context, parent)
	{
		// This writer differs from AsciiTextWriter only in this key and in registering two
		// suffixes instead of one.
		int key = 7;
		base.suffixes = new byte[2][]
		{
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))
		};
		base.prefixes = new byte[3][]
		{
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)),
			System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key))
		};
		this.SetChildren(new PatternNode[0]);
	}

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}

	public override void __n0e17daca5f3e175f448bacac()
	{
		this.text = null;
		this.buffer = new System.Text.StringBuilder();
		base.ResetState();
	}

	/// <summary>
	/// Appends one ASCII-decoded byte per call, in the order the base class supplies indices.
	/// </summary>
	protected override void AppendChar(int index)
	{
		this.buffer.Append(System.Text.Encoding.ASCII.GetString(new byte[1]
		{
			base.data[index]
		}));
		base.AdvanceCursor(index);
	}

	public override void WriteObject(object value)
	{
		base.__n5feceb66ffc86f38d952786c(value);
	}

	protected override void Flush()
	{
		this.text = this.buffer.ToString();
		base.NotifyOwnerChanged();
	}
}

internal class TrueTypeFontDirectory : IChildProvider
{
	private const string CollectionTag = "ttcf";
	private ByteReader reader;
	private BinaryStream stream;

	public TrueTypeFontDirectory(ByteReader reader)
	{
		this.reader = reader;
	}

	public TrueTypeFontDirectory(ByteReader reader, BinaryStream stream)
	{
		this.reader = reader;
		this.stream = stream;
	}

	/// <summary>
	/// With a stream given at construction, that stream is read directly and no tag is checked.
	/// Otherwise a BinaryStream is opened over reader, its first four-character tag must match
	/// case-insensitively, and the stream is disposed afterwards. PassThroughException propagates
	/// unchanged, and any other failure is wrapped in FontParseException2 with the cause. An empty
	/// collection yields an empty array.
	/// </summary>
	public FieldDescriptor[] GetFonts()
	{
		int key = 6;
		FieldDescriptor[] result = null;
		System.Collections.ArrayList fonts = new System.Collections.ArrayList();
		try
		{
			if (this.stream != null)
			{
				this.ReadCollection(fonts, this.stream);
			}
			else
			{
				BinaryStream input = new BinaryStream(this.reader);
				try
				{
					string tag = input.iwt(4, LanvoDex.Actions.PdfNamedAction.b("", key));
					if (string.Compare(tag, LanvoDex.Actions.PdfNamedAction.b("", key), ignoreCase: true) != 0)
					{
						throw new FontParseException2(LanvoDex.Actions.PdfNamedAction.b("", key));
					}
					this.ReadCollection(fonts, input);
				}
				finally
				{
					if (input != null)
					{
						((IDisposable)input).Dispose();
					}
				}
			}
			result = (FieldDescriptor[])fonts.ToArray(typeof(FieldDescriptor));
		}
		catch (PassThroughException)
		{
			throw;
		}
		catch (Exception cause)
		{
			throw new FontParseException2(LanvoDex.Actions.PdfNamedAction.b("", key), cause);
		}
		return result;
	}

	/// <summary>
	/// Reads a uint count, then one uint offset per entry. Each entry is parsed from reader at its
	/// offset into an EmbeddedFont, and its descriptor is rebuilt with the font's name records. The
	/// list keeps collection order, and index records each entry's position.
	/// </summary>
	private void ReadCollection(System.Collections.ArrayList fonts, BinaryStream input)
	{
		input.iwx();
		uint count = input.ixg();
		for (int index = 0; index < count; index++)
		{
			uint offset = input.ixg();
			ChildElement2 sourceEntry = new FontTableRecord2(index, FontFactory4.ogw().aqcg(), this.reader, offset);
			FieldDescriptor descriptor = new FieldDescriptor(FontFactory4.ogw(), sourceEntry);
			EmbeddedFont font = (EmbeddedFont)new ContentStreamParser2().__n5feceb66ffc86f38d952786c(descriptor);
			descriptor = new FieldDescriptor(font.GetNameRecords(), font.GetSecondaryNameRecords(), FontFactory4.ogw(), sourceEntry);
			fonts.Add(descriptor);
		}
	}
}

internal class KernTable : TableBase
{
	public const string KernTag = "kern";
	public const string KernFeatureTag = "kern";
	private FontMetrics kernPairs;

	public KernTable(FontFile fontFile, uint checksum, uint offset, uint length)
		: base(fontFile, checksum, offset, length)
	{
	}

	/// <summary>
	/// kernPairs is assigned only in ParseKernSubtable, so it stays null until that has run.
	/// </summary>
	public FontMetrics KernPairs
	{
		get
		{
			this.iwj();
			return this.kernPairs;
		}
	}

	internal override void ReadRecord(BinaryStream input)
	{
		base.iwg(input);
	}

	/// <summary>
	/// Follows the TrueType kern layout: a table version and a subtable count, then for each
	/// subtable a version, a length and a coverage word. The format is the high byte of coverage:
	/// 0x0001 gives format 0, which is parsed, while 0x0201 gives 2 and adds no pairs.
	/// </summary>
	protected override void ParseKernSubtable(BinaryStream input)
	{
		base.ParseKernSubtable(input);
		this.kernPairs = new FontMetrics(this.iwe().ugl());
		input.iwt(this.iwh());
		input.ixf();
		ushort tableCount = input.ixf();
		for (int table = 0; table < tableCount; table++)
		{
			input.ixf();
			input.ixf();
			ushort coverage = input.ixf();
			int format = (coverage & 0xFF00) >> 8;
			if (format != 0)
			{
				continue;
			}
			// After the pair count, three ushort search fields are read and discarded. Each pair
			// then supplies left and right glyph ids and a value.
			ushort pairCount = input.ixf();
			input.ixf();
			input.ixf();
			input.ixf();
			for (int pair = 0; pair < pairCount; pair++)
			{
				ushort left = input.ixf();
				ushort right = input.ixf();
				double kerningValue = input.iwz();
				this.kernPairs.__n0b918943df0962bc7a1824c0(new ElementIdentity(left), new ElementIdentity(right), kerningValue);
			}
		}
	}
}
