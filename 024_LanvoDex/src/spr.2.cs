/*
 * Holds three separate pieces of document-model state. The first is a builder that fills two
 * jagged arrays of doubles from a flat stream of numbers. The second is a font header table that
 * is read field by field from a table reader and written back in the same field order. The third
 * is a set of character language settings, set from Word property operands and exposed as named
 * entries. The builder must be opened before Append is called, because Open clears both arrays so
 * that the first appended value sizes the primary array.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// Turns a flat sequence of numbers into two jagged arrays: a count, then that many rows, then a
/// second count and its rows.
/// </summary>
internal class JaggedMatrixBuilder
{
    private bool isOpen = false;
    private double[][] primaryRows;
    private double[][] secondaryRows;
    /// <summary>
    /// Rows of the secondary array still to be filled. Indexing uses Length minus this value, so a
    /// count of 3 fills rows 0, 1 and 2 in turn.
    /// </summary>
    private int secondaryRemaining;
    private int primaryRemaining;
    private int column;

	public bool IsOpen
	{
		get
		{
			return this.isOpen;
		}
	}

	public double[][] SecondaryRows
	{
		get
		{
			return this.secondaryRows;
		}
	}

	public double[][] PrimaryRows
	{
		get
		{
			return this.primaryRows;
		}
	}

	/// <summary>
	/// Resets both arrays so the next Append is read as the primary row count. Close only clears
	/// the flag and keeps the arrays readable.
	/// </summary>
	public void Open()
	{
		this.isOpen = true;
		this.primaryRows = null;
		this.secondaryRows = null;
	}

	public void Close()
	{
		this.isOpen = false;
	}

	/// <summary>
	/// The stage is chosen by which array is still null and which counter is positive. Values are
	/// stored as absolute values, and a negative value marks the last entry of a row: with a count
	/// of 2, appending -1.5 stores 1.5 in row 0 and moves on to row 1. Once both counters reach
	/// zero, further values are ignored.
	/// </summary>
	public void Append(double value)
	{
		if (this.primaryRows == null)
		{
			// The cast truncates a fractional count, so 2.9 gives two rows.
			this.primaryRemaining = (int)value;
			this.primaryRows = new double[this.primaryRemaining][];
			return;
		}
		if (this.primaryRemaining > 0)
		{
			this.primaryRows[this.primaryRows.Length - this.primaryRemaining][this.column] = Math.Abs(value);
			if (value < 0.0)
			{
				this.primaryRemaining--;
				this.column = 0;
			}
			return;
		}
		if (this.secondaryRows == null)
		{
			this.secondaryRemaining = (int)value;
			this.secondaryRows = new double[this.secondaryRemaining][];
			return;
		}
		if (this.secondaryRemaining > 0)
		{
			this.secondaryRows[this.secondaryRows.Length - this.secondaryRemaining][this.column] = Math.Abs(value);
			if (value < 0.0)
			{
				this.secondaryRemaining--;
				this.column = 0;
			}
		}
	}
}

internal partial class FontHeaderTable : FontTableBase
{
    /// <summary>
    /// Default header for a newly built font: revision 1, 2048 units per em, a zero bounding box,
    /// long offsets format 1 and both timestamps set to the local time now.
    /// </summary>
    public FontHeaderTable(FontDocument document) : base(document)
    {
        this.fontRevision = 1f;
        this.fontFlags = 0;
        this.extraRevision = 0f;
        this.checksumAdjustment = 0u;
        this.magicNumber = 0x5F0F3CF5u;
        this.unitsPerEm = 2048u;
        this.created = DateTime.Now;
        this.modified = DateTime.Now;
        this.xMin = 0;
        this.yMin = 0;
        this.xMax = 0;
        this.yMax = 0;
        this.macStyle = 0;
        this.lowestRecPpem = 0;
        this.fontDirectionHint = 0;
        this.indexToLocFormat = 1;
        this.glyphDataFormat = 0;
    }

    public FontHeaderTable(TableEntry entry, uint offset, uint length, uint checksum) : base(entry, offset, length, checksum) { }

		public float FontRevision
		{
			get
			{
				return this.fontRevision;
			}
		}

		public FontHeaderTable.FontFlagsEnum FontFlags
		{
			get
			{
				return this.fontFlags;
			}
		}

		public float ExtraRevision
		{
			get
			{
				return this.extraRevision;
			}
		}

		public uint ChecksumAdjustment
		{
			get
			{
				return this.checksumAdjustment;
			}
		}

		public uint MagicNumber
		{
			get
			{
				return this.magicNumber;
			}
		}

		public uint UnitsPerEm
		{
			get
			{
				return this.unitsPerEm;
			}
			set
			{
				this.unitsPerEm = value;
			}
		}

		public DateTime Created
		{
			get
			{
				return this.created;
			}
		}

		public DateTime Modified
		{
			get
			{
				return this.modified;
			}
		}

		public short XMin
		{
			get
			{
				return this.xMin;
			}
		}

		public short YMin
		{
			get
			{
				return this.yMin;
			}
		}

		public short XMax
		{
			get
			{
				return this.xMax;
			}
		}

		public short YMax
		{
			get
			{
				return this.yMax;
			}
		}

		public FontHeaderTable.MacStyleEnum MacStyle
		{
			get
			{
				return this.macStyle;
			}
		}

		public ushort LowestRecPpem
		{
			get
			{
				return this.lowestRecPpem;
			}
		}

		public short FontDirectionHint
		{
			get
			{
				return this.fontDirectionHint;
			}
		}

		public short IndexToLocFormat
		{
			get
			{
				return this.indexToLocFormat;
			}
			set
			{
				this.indexToLocFormat = value;
			}
		}

		public short GlyphDataFormat
		{
			get
			{
				return this.glyphDataFormat;
			}
		}

        /// <summary>
        /// Reads fields in exactly the order Serialize writes them, so changing one order requires
        /// changing the other. The base ReadFrom runs last, after all header fields are taken.
        /// </summary>
        internal override void ReadFrom(TableReader reader)
        {
            reader.ᜀ((long)this.ᜨ());
            this.fontRevision = reader.ᜐ();
            this.extraRevision = reader.ᜐ();
            this.checksumAdjustment = reader.ᜑ();
            this.magicNumber = reader.ᜑ();
            this.fontFlags = (FontHeaderTable.FontFlagsEnum)reader.ᜄ();
            this.unitsPerEm = reader.ᜄ();
            this.created = reader.ᜀ(true);
            this.modified = reader.ᜀ(true);
            this.xMin = reader.ᜏ();
            this.yMin = reader.ᜏ();
            this.xMax = reader.ᜏ();
            this.yMax = reader.ᜏ();
            this.macStyle = (FontHeaderTable.MacStyleEnum)reader.ᜄ();
            this.lowestRecPpem = reader.ᜄ();
            this.fontDirectionHint = reader.ᜎ();
            this.indexToLocFormat = reader.ᜎ();
            this.glyphDataFormat = reader.ᜎ();
            base.ReadFrom(reader);
        }

        internal override void Serialize(out byte[] data, out uint length, out uint checksum)
        {
            // A revision other than 1, or a false result from ᜧ, falls back to base serialization
            // and leaves these fields untouched.
            if (!this.ᜧ() || this.fontRevision != 1f)
            {
                base.Serialize(out data, out length, out checksum);
                return;
            }
            using (MemoryStream memoryStream = new MemoryStream())
            {
                sprᰪ writer = new sprᰪ(memoryStream, true);
                // The bounding box is replaced with a square from 0 to unitsPerEm and stored back
                // in the fields, so the getters report it afterwards. With 2048, XMax and YMax
                // become 2048, while a value above 32767 wraps to a negative number in the short
                // cast.
                this.xMin = 0;
                this.yMin = 0;
                this.xMax = (short)this.unitsPerEm;
                this.yMax = (short)this.unitsPerEm;
                this.lowestRecPpem = 6;
                writer.ᜀ(this.fontRevision);
                writer.ᜀ(this.extraRevision);
                writer.ᜀ(this.checksumAdjustment);
                writer.ᜀ(this.magicNumber);
                writer.ᜁ((ushort)this.fontFlags);
                // unitsPerEm is held as a uint but written as a ushort, so only its low 16 bits
                // reach the output.
                writer.ᜁ((ushort)this.unitsPerEm);
                writer.ᜀ(this.created);
                writer.ᜀ(this.modified);
                writer.ᜁ(this.xMin);
                writer.ᜁ(this.yMin);
                writer.ᜁ(this.xMax);
                writer.ᜁ(this.yMax);
                writer.ᜁ((ushort)this.macStyle);
                writer.ᜁ(this.lowestRecPpem);
                writer.ᜀ(this.fontDirectionHint);
                writer.ᜀ(this.indexToLocFormat);
                writer.ᜀ(this.glyphDataFormat);
                this.ᜀ(writer, memoryStream, out data, out length, out checksum);
            }
        }

        public const string HeadTableTag = "head";
        public const string HeadTableName = "head";
        private float fontRevision;
        private FontHeaderTable.FontFlagsEnum fontFlags;
        private float extraRevision;
        private uint checksumAdjustment;
        private uint magicNumber;
        private uint unitsPerEm;
        private DateTime created;
        private DateTime modified;
        private short xMin;
        private short yMin;
        private short xMax;
        private short yMax;
        private FontHeaderTable.MacStyleEnum macStyle;
        private ushort lowestRecPpem;
        private short fontDirectionHint;
        private short indexToLocFormat;
        private short glyphDataFormat;
}

internal class LanguageInfo : IToggleable, ILinkProvider
{
	private string latin;
	private string eastAsian;
	private string complex;
	private bool complexEnabled;

	public string Latin
	{
		get
		{
			return this.latin;
		}
		set
		{
			this.latin = value;
		}
	}

	public string EastAsian
	{
		get
		{
			return this.eastAsian;
		}
		set
		{
			this.eastAsian = value;
		}
	}

	public string Complex
	{
		get
		{
			return this.complex;
		}
		set
		{
			this.complex = value;
		}
	}

	/// <summary>
	/// Any LCID that CultureInfo rejects returns the fallback text instead of throwing. A negative
	/// value produced by a sign-extended Int16 is one such LCID.
	/// </summary>
	private static string GetLanguageName(int lcid)
	{
		string text = PdfNamedAction.b("", 5);
		try
		{
			text = new System.Globalization.CultureInfo(lcid).ToString();
		}
		catch (Exception)
		{
		}
		return text;
	}

	/// <summary>
	/// Reads a 16-bit LCID from the first two operand bytes. On a little-endian machine, the bytes
	/// 0x09 0x04 give 1033, which is named "en-US". For other operand kinds it returns false and
	/// changes nothing.
	/// </summary>
	internal bool ApplySprm(SprmOperand operand)
	{
		bool result = true;
		switch ((SprmEnum)operand.ᜀ().ᜀ())
		{
		case SprmEnum.sprmCLidBi:
			this.complex = LanguageInfo.GetLanguageName((int)BitConverter.ToInt16(operand.ᜃ(), 0));
			break;
		case SprmEnum.sprmCRgLid0_80:
		case SprmEnum.sprmCRgLid0:
			this.latin = LanguageInfo.GetLanguageName((int)BitConverter.ToInt16(operand.ᜃ(), 0));
			break;
		case SprmEnum.sprmCRgLid1_80:
		case SprmEnum.sprmCRgLid1:
			this.eastAsian = LanguageInfo.GetLanguageName((int)BitConverter.ToInt16(operand.ᜃ(), 0));
			break;
		default:
			result = false;
			break;
		}
		// Any recognized operand sets complexEnabled, not only the complex-script one, so after a
		// single Latin operand IToggleable reports true.
		if (result)
		{
			this.complexEnabled = true;
		}
		return result;
	}

	public bool ComplexEnabled
	{
		get
		{
			return this.complexEnabled;
		}
	}

	bool IToggleable.ᜀ()
	{
		return this.ComplexEnabled;
	}

	/// <summary>
	/// Always returns three entries in the fixed order Latin, East Asian, complex, all under the
	/// same key text. A language that was never set appears as a null value.
	/// </summary>
	public AbstractListInfo[] GetNamedEntries()
	{
		string text = PdfNamedAction.b("", 6);
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new AbstractListInfo(text, this.latin));
		arrayList.Add(new AbstractListInfo(text, this.eastAsian));
		arrayList.Add(new AbstractListInfo(text, this.complex));
		return (AbstractListInfo[])arrayList.ToArray(typeof(AbstractListInfo));
	}

	AbstractListInfo[] ILinkProvider.ᜀ()
	{
		return this.GetNamedEntries();
	}

	/// <summary>
	/// This type carries no annotations, so the link provider always receives an empty array.
	/// </summary>
	public sprᤠ[] GetAnnotations()
	{
		return new sprᤠ[0];
	}

	sprᤠ[] ILinkProvider.ᜁ()
	{
		return this.GetAnnotations();
	}
}
