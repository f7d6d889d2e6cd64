[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula)]
[System.CLSCompliant(false)]
internal partial class FormulaRecord : ChartCoordinateRecordBase, BiffRecord3, System.ICloneable, IRecordValue, IPtgWriter
{
	#region Fields
	private static readonly double DefaultValue;
	private static readonly long StoredResultBits;
	private static readonly long AlternateResultBits;
	private double doubleValue;
	private ushort options;
	private bool bit0Flag;
	private bool bit1Flag;
	private bool bit3Flag;
	private int extraData;
	private ushort tokensLength;
	private byte[] tokenBytes;
	private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens;
	private bool isVolatile;
	private int extendedData1;
	private int extendedData2;
	#endregion
	#region Properties
	#region Public
	public double Value
	{
		get
		{
			return doubleValue;
		}
		set
		{
			doubleValue = value;
		}
	}
	public ushort Options
	{
		get
		{
			return options;
		}
		set
		{
			options = value;
		}
	}
	public bool Bit0Flag
	{
		get
		{
			return bit0Flag;
		}
		set
		{
			bit0Flag = value;
		}
	}
	public bool Bit1Flag
	{
		get
		{
			return bit1Flag;
		}
		set
		{
			bit1Flag = value;
		}
	}
	public bool Bit3Flag
	{
		get
		{
			return bit3Flag;
		}
		set
		{
			bit3Flag = value;
		}
	}
	public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Tokens()
	{
		return tokens;
	}

	public void Tokens(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] value)
	{
		tokens = value;
		// Each assignment re-encodes the tokens for Version2007 and stores their byte length; a
		// null array clears both the bytes and the length.
		if (value != null)
		{
			int length;
			tokenBytes = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytesWithLength(value, out length, MellaRio.ExcelVersion.Version2007);
			tokensLength = (ushort)length;
			return;
		}
		tokenBytes = null;
		tokensLength = 0;
	}
	/// <summary>
	/// Read from the record and written back unchanged; nothing else in the class sets it.
	/// </summary>
	public int ExtraData
	{
		get
		{
			return extraData;
		}
	}
	// The xlsx shared formula the cell belongs to (si, -1: none) and its state (1: the cell holds the shared
	// formula's text and range).
	public int SharedFormulaIndex
	{
		get
		{
			return extendedData1;
		}
		set
		{
			extendedData1 = value;
		}
	}
	public int SharedFormulaState
	{
		get
		{
			return extendedData2;
		}
		set
		{
			extendedData2 = value;
		}
	}
	public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Ptgs
	{
		get
		{
			return Tokens();
		}
		set
		{
			Tokens(value);
		}
	}
	#endregion
	#region Overrided
	public override int MinimumRecordSize
	{
		get
		{
			return 24;
		}
	}
	#endregion
	#region Internal
	public bool IsVolatile
	{
		get
		{
			return isVolatile;
		}
		set
		{
			isVolatile = value;
		}
	}
	public double NumericValue
	{
		get
		{
			return doubleValue;
		}
	}
	/// <summary>
	/// Each of these four checks masks the raw bits of doubleValue and compares the result with its
	/// own fixed pattern, so at most one of them is true for a given value.
	/// </summary>
	public bool IsErrorResult
	{
		get
		{
			ulong bits = (ulong)DoubleBitsConverter.DoubleToBits(doubleValue);
			return (bits & 18446462598732841215ul) == 18446462598732840961ul;
		}
	}
	public bool IsBooleanResult
	{
		get
		{
			ulong bits = (ulong)DoubleBitsConverter.DoubleToBits(doubleValue);
			return (bits & 18446462598732841215ul) == 18446462598732840962ul;
		}
	}
	public bool IsStringResult
	{
		get
		{
			ulong bits = (ulong)DoubleBitsConverter.DoubleToBits(doubleValue);
			return (bits & 18446462598732841215ul) == 18446462598732840963ul;
		}
	}
	public bool IsNumericResult
	{
		get
		{
			ulong bits = (ulong)DoubleBitsConverter.DoubleToBits(doubleValue);
			return (bits & 18446462598732841215ul) == 18446462598732840960ul;
		}
	}
	/// <summary>
	/// The assigned bool is ignored; any assignment resets the cached result to the same bit
	/// pattern that WriteStoredTimestamp writes.
	/// </summary>
	public bool ApplyDefaultValue
	{
		set
		{
			doubleValue = DefaultValue;
		}
	}
	public bool HasErrorCode
	{
		get
		{
			if (IsErrorResult)
			{
				// The mask keeps bits 16 to 23, where BuildNumericResult places the code byte.
				long bits = DoubleBitsConverter.DoubleToBits(doubleValue);
				bits &= 16711680L;
				return bits > 0L;
			}
			return false;
		}
	}
	public bool SetBooleanValue
	{
		set
		{
			SetResultValue((byte)(value ? 1 : 0), false);
		}
	}
	public byte ErrorCode
	{
		get
		{
			if (IsBooleanResult)
			{
				long bits = DoubleBitsConverter.DoubleToBits(doubleValue);
				bits &= 16711680L;
				return (byte)(bits >> 16);
			}
			return 0;
		}
		set
		{
			SetResultValue(value, true);
		}
	}
	#endregion
	#endregion
	#region Methods
	#region Constructors
	/// <summary>
	/// DefaultValue and StoredResultBits hold the same 64 bits, one as a double and one as a long,
	/// so they can be written either way.
	/// </summary>
	static FormulaRecord()
	{
		ulong bits = 18446471231618678784ul;
		StoredResultBits = (long)bits;
		DefaultValue = DoubleBitsConverter.BitsToDouble(StoredResultBits);
		bits = 18446465898945477895ul;
		AlternateResultBits = (long)bits;
	}
	public FormulaRecord()
	{
		extendedData1 = -1;
	}
	#endregion
	protected override void ReadExtraData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		// Layout after the given offset: an 8-byte result, 2-byte options, a 4-byte int, a 2-byte
		// token length, the token bytes, and, except for Version97to2003, two more 4-byte ints.
		doubleValue = provider.ReadDouble(offset);
		offset += 8;
		options = provider.ReadUInt16(offset);
		// The three flags are separate bits of the options word just read, so they are kept in two
		// places at once.
		bit3Flag = provider.ReadBit(offset, 3);
		bit1Flag = provider.ReadBit(offset, 1);
		bit0Flag = provider.ReadBit(offset, 0);
		offset += 2;
		extraData = provider.ReadInt32(offset);
		offset += 4;
		tokensLength = provider.ReadUInt16(offset);
		offset += 2;
		tokenBytes = new byte[tokensLength];
		provider.ReadArray(offset, tokenBytes);
		// On success this goes through the Tokens setter, which replaces the raw bytes just read
		// with a Version2007 encoding of the parsed tokens.
		ParseTokenBytes(provider, offset, version);
		if (version != MellaRio.ExcelVersion.Version97to2003)
		{
			offset += tokensLength;
			extendedData1 = provider.ReadInt32(offset);
			offset += 4;
			extendedData2 = provider.ReadInt32(offset);
			offset += 4;
		}
	}
	/// <summary>
	/// Re-encodes the tokens for the target version first, so tokensLength and tokenBytes match
	/// what gets written even if the Tokens setter encoded them for Version2007.
	/// </summary>
	protected override void WriteExtraData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		UpdateTokenBytes(version);
		provider.WriteDouble(offset, doubleValue);
		offset += 8;
		provider.WriteUInt16(offset, options);
		// The flag bits are written over the options word, so the bool fields win over any
		// disagreeing bits in Options.
		provider.WriteBit(offset, bit3Flag, 3);
		provider.WriteBit(offset, bit1Flag, 1);
		provider.WriteBit(offset, bit0Flag, 0);
		offset += 2;
		provider.WriteInt32(offset, extraData);
		offset += 4;
		provider.WriteUInt16(offset, tokensLength);
		offset += 2;
		// With a length of zero no token bytes are written, and the extended ints follow the
		// length field directly.
		if (tokensLength != 0)
		{
			provider.WriteBytes(offset, tokenBytes, 0, tokenBytes.Length);
			offset += tokenBytes.Length;
		}
		if (version != MellaRio.ExcelVersion.Version97to2003)
		{
			provider.WriteInt32(offset, extendedData1);
			offset += 4;
			provider.WriteInt32(offset, extendedData2);
			offset += 4;
		}
	}
	private void ParseTokenBytes(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		int tokensEnd;
		// A parse failure is swallowed; tokens keep their earlier value while the raw bytes and
		// length from the record stay in place, so UpdateTokenBytes can write them back unchanged.
		try
		{
			Tokens(MellaRio.Core.Spreadsheet.FormulaUtil.ReadTokensWithOffset(provider, offset, tokensLength, out tokensEnd, version));
		}
		catch (System.Exception)
		{
		}
	}
	private void UpdateTokenBytes(MellaRio.ExcelVersion version)
	{
		if (tokens != null && tokens.Length > 0)
		{
			int length;
			tokenBytes = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytesWithLength(Tokens(), out length, version);
			tokensLength = (ushort)length;
		}
		else if (tokens != null || tokenBytes == null)
		{
			tokenBytes = null;
			tokensLength = 0;
		}
		isVolatile = false;
	}
	private void SetResultValue(byte code, bool isError)
	{
		doubleValue = BuildNumericResult(code, isError);
	}
	public override int GetStoreSize(MellaRio.ExcelVersion version)
	{
		// Unparsed raw bytes are measured directly; otherwise the size comes from the tokens for
		// the given version. Non-legacy versions add 12 bytes.
		int size = 22 + (tokens == null && tokenBytes != null
			? tokenBytes.Length
			: DataValidationRecord.GetPtgsSize(tokens, version, true));
		if (version != MellaRio.ExcelVersion.Version97to2003)
		{
			size += 12;
		}
		return size;
	}
	/// <summary>
	/// The code byte ends up in bits 16 to 23 and the low 16 bits hold 2 for an error or 1
	/// otherwise. For example, code 7 with isError true adds 7 &lt;&lt; 16 plus 2 on top of the
	/// shifted base pattern.
	/// </summary>
	public static double BuildNumericResult(byte code, bool isError)
	{
		long bits = 1099494850560L;
		bits <<= 8;
		bits += code;
		bits <<= 16;
		bits += isError ? 2 : 1;
		return DoubleBitsConverter.BitsToDouble(bits);
	}
	/// <summary>
	/// Overwrites the cached result in a serialized record in place: the double sits 10 bytes past
	/// the offset, or 14 for non-legacy versions.
	/// </summary>
	public static void WriteStoredTimestamp(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		if (version != MellaRio.ExcelVersion.Version97to2003)
		{
			offset += 4;
		}
		provider.WriteInt64(offset + 10, StoredResultBits);
	}
	public static void WriteAlternateTimestamp(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		if (version != MellaRio.ExcelVersion.Version97to2003)
		{
			offset += 4;
		}
		provider.WriteInt64(offset + 10, AlternateResultBits);
	}
	/// <summary>
	/// Skips the same 10 or 14 bytes to the result, then 14 more (result, options, int) to reach
	/// the token length.
	/// </summary>
	public static MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] ReadTokens(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		offset += 10;
		if (version != MellaRio.ExcelVersion.Version97to2003)
		{
			offset += 4;
		}
		offset += 14;
		int length = provider.ReadUInt16(offset);
		offset += 2;
		int tokensEnd;
		return MellaRio.Core.Spreadsheet.FormulaUtil.ReadTokensWithOffset(provider, offset, length, out tokensEnd, version);
	}
	public static long ReadStoredValue(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		offset += 10;
		if (version != MellaRio.ExcelVersion.Version97to2003)
		{
			offset += 4;
		}
		return provider.ReadInt64(offset);
	}
	public static double ReadDoubleValue(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		offset += 10;
		if (version != MellaRio.ExcelVersion.Version97to2003)
		{
			offset += 4;
		}
		return provider.ReadDouble(offset);
	}
	public static void WriteDoubleValue(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version, double value)
	{
		offset += 10;
		if (version != MellaRio.ExcelVersion.Version97to2003)
		{
			offset += 4;
		}
		provider.WriteDouble(offset, value);
	}
	/// <summary>
	/// Sets bits 0 and 1 and clears bit 3 of the byte 18 past the offset. The mask 247 leaves every
	/// other bit unchanged.
	/// </summary>
	internal static void ClearFlagBits(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
	{
		byte flags = provider.ReadByte(offset + 18);
		flags |= 3;
		flags &= 247;
		provider.WriteByte(offset + 18, flags);
	}
	#region ICloneable Members
	public new object Clone()
	{
		// New arrays are allocated and each token is cloned, so editing the copy's tokens does not
		// change this record's tokens.
		FormulaRecord copy = (FormulaRecord)base.Clone();
		if (tokenBytes != null)
		{
			int bytesCount = tokenBytes.Length;
			copy.tokenBytes = new byte[bytesCount];
			for (int i = bytesCount - 1; i >= 0; i--)
				copy.tokenBytes[i] = tokenBytes[i];
		}
		if (tokens != null)
		{
			int tokensCount = tokens.Length;
			copy.tokens = new MellaRio.Core.Parser.Biff_Records.Formula.Ptg[tokensCount];
			for (int i = tokensCount - 1; i >= 0; i--)
				copy.tokens[i] = (MellaRio.Core.Parser.Biff_Records.Formula.Ptg)tokens[i].Clone();
		}
		copy.extendedData1 = extendedData1;
		copy.extendedData2 = extendedData2;
		return copy;
	}
	#endregion
	/// <summary>
	/// Tokens are changed in place. Goto and If attribute tokens get their skip distance
	/// recomputed, and area tokens are replaced with the result of ClampToSheet.
	/// </summary>
	public static void SetTokenSizes(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens, bool toLegacy)
	{
		if (tokens == null) return;
		for (int i = 0; i < tokens.Length; i++)
		{
			AttrToken attr = (object)tokens[i] as AttrToken;
			if (attr != null && (attr.IsGoto || attr.IsIf))
				UpdateAttrTokenSize(tokens, i, toLegacy);
			AreaPtg area = (object)tokens[i] as AreaPtg;
			if (area != null)
				tokens[i] = area.ClampToSheet(toLegacy);
		}
	}
	private static void UpdateAttrTokenSize(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens, int index, bool toLegacy)
	{
		MellaRio.ExcelVersion sourceVersion;
		MellaRio.ExcelVersion targetVersion;
		ushort sourceSize = 0;
		AttrToken attr = (AttrToken)(object)tokens[index];
		ushort skipSize = attr.Value;
		int i = index + 1;
		ushort targetSize = 0;
		if (toLegacy)
		{
			sourceVersion = MellaRio.ExcelVersion.Version2007;
			targetVersion = MellaRio.ExcelVersion.Version97to2003;
		}
		else
		{
			sourceVersion = MellaRio.ExcelVersion.Version97to2003;
			targetVersion = MellaRio.ExcelVersion.Version2007;
		}
		// Sums the sizes of the tokens after the attribute until the source-format total reaches
		// the stored skip, then uses the target-format total. For example, skip 10 over tokens of
		// size 3 and 7 (5 and 9 in the target) stops after two tokens: If gets 14 and Goto gets
		// 13.
		do
		{
			MellaRio.Core.Parser.Biff_Records.Formula.Ptg token = tokens[i];
			targetSize += (ushort)token.GetSize(targetVersion);
			sourceSize += (ushort)token.GetSize(sourceVersion);
			i++;
		}
		while (sourceSize < skipSize);
		if (attr.IsIf)
			attr.Value = targetSize;
		else
			attr.Value = (ushort)(targetSize - 1);
	}
	#endregion
}
internal class AxisScale : DimensionCalculatorBase
{
	#region Constructors
	/// <summary>
	/// Entry 0 always holds the default font. With absolute widths, the ratios store measured
	/// widths, unitWidth is 1 and scale is 12 times the default width. Otherwise the ratios are
	/// relative to the default width, unitWidth is that width and scale is 12. For example, a
	/// default width of 7 gives either scale 84 or scale 12 with unitWidth 7.
	/// </summary>
	internal AxisScale(Workbook2 workbook, bool useAbsoluteWidths)
	{
		FontInfo2 defaultFont = workbook.PageLayout.amjm();
		FontCacheKey defaultKey = new FontCacheKey(defaultFont.FontName(), defaultFont.IntegerSize(), defaultFont.ToFontStyle(), true, null);
		double defaultWidth = MeasureCharWidth(defaultKey);
		CellFormatRecords records = workbook.Sheets().rhv();
		fontKeys = new FontCacheKey[records.Count];
		widthRatios = new double[fontKeys.Length];
		fontKeys[0] = defaultKey;
		if (useAbsoluteWidths)
		{
			widthRatios[0] = defaultWidth;
			unitWidth = 1d;
			scale = 12d * defaultWidth;
		}
		else
		{
			widthRatios[0] = 1d;
			unitWidth = defaultWidth;
			scale = 12d;
		}
		for (int i = 1; i < widthRatios.Length; i++)
		{
			FontInfo2 font = records.yqz(i).amjl();
			// Formats with no font, or with the same name, size and style as the default, share
			// the default key and ratio instead of being measured again.
			if (font != null && !defaultKey.MatchesFont(font.FontName(), font.IntegerSize(), font.ToFontStyle()))
			{
				fontKeys[i] = new FontCacheKey(font.FontName(), font.IntegerSize(), font.ToFontStyle(), false, defaultKey);
				if (useAbsoluteWidths)
					widthRatios[i] = MeasureCharWidth(fontKeys[i]);
				else
					widthRatios[i] = MeasureCharWidth(fontKeys[i]) / defaultWidth;
			}
			else
			{
				fontKeys[i] = defaultKey;
				if (useAbsoluteWidths)
					widthRatios[i] = defaultWidth;
				else
					widthRatios[i] = 1d;
			}
		}
	}
	#endregion
	#region Properties
	internal int CurrentIndex
	{
		set
		{
			// An out-of-range index falls back to 0, the default font's entry.
			if (value > -1 && value < fontKeys.Length)
				currentIndex = value;
			else
				currentIndex = 0;
		}
	}
	internal double Scale
	{
		set
		{
			// Replaces the constructor's scale as is, so in absolute mode the value is not
			// multiplied by the default width.
			scale = value;
		}
	}
	#endregion
	#region Methods
	public int IndexOfCategory(string text)
	{
		return fontKeys[currentIndex].GetFont(text);
	}
	/// <summary>
	/// The available width is scale times unitWidth (84 in both modes for a default width of 7).
	/// The text's GetFont value is subtracted, and the rest is divided by the separator's width and
	/// truncated, so 84 - 20 with a width of 8 gives 8.
	/// </summary>
	public int CountSegments(string text, char separator)
	{
		double total = scale * unitWidth;
		int textWidth = 0;
		if (text != null && !text.Equals(""))
			textWidth = fontKeys[currentIndex].GetFont(text);
		return (int)((total - textWidth) / fontKeys[currentIndex].GetCharWidth(separator));
	}
	/// <summary>
	/// The text's GetFont value is divided by unitWidth to turn it into scale units and then
	/// subtracted from scale; the rest is divided by the current ratio. In relative mode, 12 - 14/7
	/// = 10, and a ratio of 2 gives 5.
	/// </summary>
	protected override int GetAvailableCharCount(string text)
	{
		double total = scale;
		double textWidth = 0d;
		if (text != null && !text.Equals(""))
			textWidth = fontKeys[currentIndex].GetFont(text) / unitWidth;
		return (int)((total - textWidth) / widthRatios[currentIndex]);
	}
	#endregion
	#region Fields
	private FontCacheKey[] fontKeys;
	private double[] widthRatios;
	private double unitWidth;
	private double scale;
	private int currentIndex;
	#endregion
}
