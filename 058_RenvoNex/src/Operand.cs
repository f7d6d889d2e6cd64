using RenvoNex.Implementation.IO.Common;

/// <summary>
/// A formatting property value of the converters' document tree (NodeTable slots and rows, TreeCursor/SlotTable property
/// lists, the HtmlWriter/UrlRequestWriter/WordMarkupConverter readers): a kind code and a 32-bit value. Declared in no copy;
/// written from its callers. The kind codes are the ones the code itself stores: NodeTable's built-in slots (font size 21 as
/// 16 relative / 15 HTML font units, font face 22 as 3 = a name handle, "Courier New" being name 1, colour 20 as 6, list
/// style 23 as 5, margins 30/31 as 10, column span 43 as 7), TableRowRef/EntryHandle (4 = a row of values). Absolute lengths
/// are kept in 1/160 pt: the heading margins NodeTable stores as (10, 2240) are the 14 points TokenStreamReader writes for
/// the same properties. The bool kind (2) is only carried between the flag sets (SlotFlags/BitPairSet) and their readers.
/// </summary>
internal struct Operand
{
	private const byte NullKind = 0;

	private const byte BoolKind = 2;

	private const byte NameKind = 3;

	private const byte RowKind = 4;

	private const byte ColorKind = 6;

	private const byte LengthKind = 10;

	private const byte FontUnitsKind = 15;

	private const byte RelativeFontUnitsKind = 16;

	/// <summary>1/160 pt per point, 8 per twip, 120 per pixel (96 per inch).</summary>
	private const int PerPoint = 160;

	private const int PerPixel = 120;

	/// <summary>No value (an unset flag pair, a missing property, a lookup of an empty name).</summary>
	internal static readonly Operand Undefined = default(Operand);

	private byte kind;

	private int value;

	internal Operand(byte kind, int value)
	{
		this.kind = kind;
		this.value = value;
	}

	internal Operand(bool value)
	{
		kind = BoolKind;
		this.value = value ? 1 : 0;
	}

	internal Operand(Color color)
	{
		kind = ColorKind;
		value = (int)color.Packed;
	}

	/// <summary>A length in the given unit, kept as an absolute length in 1/160 pt (HTML font units keep their own kinds).</summary>
	internal Operand(LengthUnits units, int value)
	{
		switch (units)
		{
			case LengthUnits.BaseUnits:
				kind = LengthKind;
				this.value = value;
				break;
			case LengthUnits.Twips:
				kind = LengthKind;
				this.value = value * 8;
				break;
			case LengthUnits.Points:
				kind = LengthKind;
				this.value = value * PerPoint;
				break;
			case LengthUnits.Picas:
				kind = LengthKind;
				this.value = value * 12 * PerPoint;
				break;
			case LengthUnits.Inches:
				kind = LengthKind;
				this.value = value * 72 * PerPoint;
				break;
			case LengthUnits.Centimeters:
				kind = LengthKind;
				this.value = (int)(value * 72 * PerPoint / 2.54);
				break;
			case LengthUnits.Millimeters:
				kind = LengthKind;
				this.value = (int)(value * 72 * PerPoint / 25.4);
				break;
			case LengthUnits.Pixels:
				kind = LengthKind;
				this.value = value * PerPixel;
				break;
			case LengthUnits.HtmlFontUnits:
				kind = FontUnitsKind;
				this.value = value;
				break;
			case LengthUnits.RelativeHtmlFontUnits:
				kind = RelativeFontUnitsKind;
				this.value = value;
				break;
			default:
				throw new System.ArgumentOutOfRangeException("units");
		}
	}

	/// <summary>The other rendering's name of Undefined (BitPairSet, CodeEmitter, TreeCursor.2).</summary>
	internal static Operand ncw
	{
		get { return Undefined; }
	}

	/// <summary>
	/// An absolute size (1/160 pt) as the HTML font size 1..7 of &lt;font size&gt;, nearest of 8, 10, 12, 14, 18, 24, 36 pt.
	/// </summary>
	internal static int ToFontSize(int size)
	{
		int points = size / PerPoint;
		if (points < 9)
			return 1;
		if (points < 11)
			return 2;
		if (points < 13)
			return 3;
		if (points < 16)
			return 4;
		if (points < 21)
			return 5;
		if (points < 30)
			return 6;
		return 7;
	}

	internal bool IsEmpty()
	{
		return kind == NullKind;
	}

	internal bool IsDefined()
	{
		return !IsEmpty();
	}

	internal bool HasValue()
	{
		return !IsEmpty();
	}

	/// <summary>BitPairSet's name of IsDefined.</summary>
	internal bool ndj()
	{
		return !IsEmpty();
	}

	/// <summary>SlotTable.HasSlot: a stored value that is set.</summary>
	internal bool nco()
	{
		return !IsEmpty();
	}

	/// <summary>TokenStreamReader: an attribute value that converted to nothing (not written).</summary>
	internal bool ncn()
	{
		return IsEmpty();
	}

	/// <summary>A name handle (font face), read through NodeTable.GetPacket.</summary>
	internal bool IsSymbol()
	{
		return kind == NameKind;
	}

	internal bool ncr()
	{
		return kind == NameKind;
	}

	/// <summary>A row of values (TableRowRef / EntryHandle), read through NodeTable.GetRow.</summary>
	internal bool IsEntry()
	{
		return kind == RowKind;
	}

	internal bool IsList()
	{
		return kind == RowKind;
	}

	internal bool nct()
	{
		return kind == RowKind;
	}

	/// <summary>A value holding a counted reference (a name or a row), which the tables add and release.</summary>
	internal bool ncs()
	{
		return kind == NameKind || kind == RowKind;
	}

	internal bool ndm()
	{
		return ncs();
	}

	internal bool ndl()
	{
		return ncs();
	}

	internal bool IsAbsolute()
	{
		return kind == LengthKind;
	}

	/// <summary>An HTML font size 1..7 (&lt;font size=N&gt;, headings).</summary>
	internal bool IsInteger()
	{
		return kind == FontUnitsKind;
	}

	/// <summary>A relative HTML font size (+N / -N: big, small).</summary>
	internal bool IsRelative()
	{
		return kind == RelativeFontUnitsKind;
	}

	/// <summary>The name handle.</summary>
	internal int nch()
	{
		return value;
	}

	/// <summary>The row handle.</summary>
	internal int ndi()
	{
		return value;
	}

	internal int AsRaw()
	{
		return value;
	}

	internal int AsInt()
	{
		return value;
	}

	internal int AsSigned()
	{
		return value;
	}

	internal int AsIndex()
	{
		return value;
	}

	internal bool AsBool()
	{
		return value != 0;
	}

	internal bool ToBoolean()
	{
		return value != 0;
	}

	internal bool ned()
	{
		return value != 0;
	}

	internal Color AsColor()
	{
		return new Color((uint)value);
	}

	/// <summary>An absolute length in whole points (CSS margins/indents).</summary>
	internal int AsPoints()
	{
		return kind == LengthKind ? value / PerPoint : value;
	}

	/// <summary>An absolute length in whole pixels (width/height attributes, image sizes); other kinds as they are.</summary>
	internal int AsCount()
	{
		return kind == LengthKind ? value / PerPixel : value;
	}

	internal int Format()
	{
		return AsCount();
	}

	internal int ToInt32()
	{
		return AsCount();
	}
}
