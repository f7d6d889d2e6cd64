/*
 * Reads and writes one binary record made of a 20-byte fixed header and a trailing string.
 * ParseStructure reads every header field at a fixed offset, then the string. InfillInternalData
 * writes the same fields back in the same order, then the string, and GetStoreSize predicts that
 * output size. The word at offset 6 is held twice: as the whole _grbit value and as six separate
 * bit flags. The string's encoding flag is shared state: ParseStructure or SetText sets it, and
 * both the writer and the size calculation read it.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.CacheData)]
internal class CacheDataRecord : BiffRecordRaw, IRecordStorage
{
	#region Fields
	/// <summary>
	/// Byte length of the fixed header (offsets 0 to 19; the last field is 2 bytes at offset 18).
	/// The string starts right after it.
	/// </summary>
	private const int DEF_RECORD_SIZE = 20;
	[FieldLayout(0, 4, true)]
	private int _lCacheLen;
	[FieldLayout(4, 2)]
	private ushort _cItemsInCache;
	[FieldLayout(6, 2)]
	private ushort _grbit;
	/// <summary>
	/// These six flags are bits 0 to 5 of the same word as _grbit. They are read and written
	/// separately from that word.
	/// </summary>
	[FieldLayout(6, 0, TFieldType.Bit)]
	private bool _fCachedBlank;
	[FieldLayout(6, 1, TFieldType.Bit)]
	private bool _fLoadOnOpen;
	[FieldLayout(6, 2, TFieldType.Bit)]
	private bool _fLoadAll;
	[FieldLayout(6, 3, TFieldType.Bit)]
	private bool _fLoadOnRefresh;
	[FieldLayout(6, 4, TFieldType.Bit)]
	private bool _fLoadOnPageChange;
	[FieldLayout(6, 5, TFieldType.Bit)]
	private bool _fRefreshOnLoad;
	[FieldLayout(8, 2)]
	private ushort _crcSum;
	[FieldLayout(10, 2)]
	private ushort _cFields;
	[FieldLayout(12, 2)]
	private ushort _cLabel;
	[FieldLayout(14, 2)]
	private ushort _cRecords;
	[FieldLayout(16, 2)]
	private ushort _iStmRecordsOfst;
	[FieldLayout(18, 2)]
	private ushort _cchServerClass;
	private string _strServerClass_Buffer;
	/// <summary>
	/// When true, the string is treated as two bytes per character. It selects the write encoding
	/// in InfillInternalData and doubles the character part in GetStoreSize.
	/// </summary>
	private bool _utf16strBHandler = false;
	
	#endregion
	#region Constructors

	public CacheDataRecord()
	{
	}

	public CacheDataRecord(System.IO.Stream stream, out int iLen):base(stream, out iLen)
	{}

	public CacheDataRecord(int iLen):base(iLen)
	{}
	#endregion
	#region Properties

	public int GetCacheId()
	{
		return _lCacheLen;
	}

	public void SetCacheId(int value)
	{
		_lCacheLen = value;
	}

	public ushort GetTypeCode()
	{
		return _cItemsInCache;
	}

	public void SetTypeCode(ushort value)
	{
		_cItemsInCache = value;
	}

	public ushort GetFlagBits()
	{
		return _grbit;
	}

	public bool GetBitFlag0()
	{
		return _fCachedBlank;
	}

	public void SetBitFlag0(bool value)
	{
		_fCachedBlank = value;
	}

	public bool GetBitFlag1()
	{
		return _fLoadOnOpen;
	}

	public void SetBitFlag1(bool value)
	{
		_fLoadOnOpen = value;
	}

	public bool GetBitFlag2()
	{
		return _fLoadAll;
	}

	public void SetBitFlag2(bool value)
	{
		_fLoadAll = value;
	}

	public bool GetBitFlag3()
	{
		return _fLoadOnRefresh;
	}

	public void SetBitFlag3(bool value)
	{
		_fLoadOnRefresh = value;
	}

	public bool GetBitFlag4()
	{
		return _fLoadOnPageChange;
	}

	public void SetBitFlag4(bool value)
	{
		_fLoadOnPageChange = value;
	}

	public bool GetBitFlag5()
	{
		return _fRefreshOnLoad;
	}

	public void SetBitFlag5(bool value)
	{
		_fRefreshOnLoad = value;
	}

	public ushort GetRowIndex()
	{
		return _crcSum;
	}

	public void SetRowIndex(ushort value)
	{
		_crcSum = value;
	}

	public ushort GetColumnIndex()
	{
		return _cFields;
	}

	public void SetColumnIndex(ushort value)
	{
		_cFields = value;
	}

	public ushort GetRowCount()
	{
		return _cLabel;
	}

	public void SetRowCount(ushort value)
	{
		_cLabel = value;
	}

	public ushort GetColumnCount()
	{
		return _cRecords;
	}

	/// <summary>
	/// Casts the raw 2-byte value at offset 16 with no range check, so an unlisted number comes
	/// back as an undefined enum value.
	/// </summary>
	public DataSourceType GetDataSourceType()
	{
		return (DataSourceType)_iStmRecordsOfst;
	}

	public void SetDataSourceType(DataSourceType value)
	{
		_iStmRecordsOfst = (ushort)value;
	}

	public ushort GetTextLength()
	{
		return _cchServerClass;
	}

	public string GetText()
	{
		return _strServerClass_Buffer;
	}

	public void SetText(string value)
	{
		// A null string is rejected before any state changes.
		if (value == null)
			throw new ArgumentNullException("Reference");
		_strServerClass_Buffer = value;
		// The stored count is the character count cast to ushort, so a length of 65536 wraps to 0.
		_cchServerClass = (ushort)_strServerClass_Buffer.Length;
		// Any non-ASCII character switches the record to two-byte storage.
		_utf16strBHandler = !RawDataRecord.IsAsciiString(value);
	}
	#endregion
	#region Overrides/public
	public override void ParseStructure(DataProvider provider, int iOffset, int iLen, ExcelVersion version)
	{
		_lCacheLen = provider.ReadInt32(iOffset);
		_cItemsInCache = provider.ReadUInt16(iOffset + 4);
		_grbit = provider.ReadUInt16(iOffset + 6);
		_fCachedBlank = provider.ReadBit(iOffset + 6, 0);
		_fLoadOnOpen = provider.ReadBit(iOffset + 6, 1);
		_fLoadAll = provider.ReadBit(iOffset + 6, 2);
		_fLoadOnRefresh = provider.ReadBit(iOffset + 6, 3);
		_fLoadOnPageChange = provider.ReadBit(iOffset + 6, 4);
		_fRefreshOnLoad = provider.ReadBit(iOffset + 6, 5);
		_crcSum = provider.ReadUInt16(iOffset + 8);
		_cFields = provider.ReadUInt16(iOffset + 10);
		_cLabel = provider.ReadUInt16(iOffset + 12);
		_cRecords = provider.ReadUInt16(iOffset + 14);
		_iStmRecordsOfst = provider.ReadUInt16(iOffset + 16);
		_cchServerClass = provider.ReadUInt16(iOffset + 18);
		// Skip past the fixed header to reach the string, whose character count was just read from
		// offset 18.
		iOffset += DEF_RECORD_SIZE;
		int strlen;
		_strServerClass_Buffer = provider.ReadString(iOffset, _cchServerClass, out strlen, false);
		// The encoding flag is set by comparing twice the decoded length plus 3 against the byte
		// count ReadString reported.
		_utf16strBHandler = (_strServerClass_Buffer.Length * 2 + 3) >= strlen;

	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		// Keeps the start offset so the record length can be found after the variable-size string
		// is written.
		int size00 = iOffset;
		provider.WriteInt32(iOffset, _lCacheLen);
		provider.WriteUInt16(iOffset + 4, _cItemsInCache);
		// The whole word is written first and the six bit writes follow it, so the flag fields are
		// applied on top of _grbit.
		provider.WriteUInt16(iOffset + 6, _grbit);
		provider.WriteBit(iOffset + 6, _fCachedBlank, 0);
		provider.WriteBit(iOffset + 6, _fLoadOnOpen, 1);
		provider.WriteBit(iOffset + 6, _fLoadAll, 2);
		provider.WriteBit(iOffset + 6, _fLoadOnRefresh, 3);
		provider.WriteBit(iOffset + 6, _fLoadOnPageChange, 4);
		provider.WriteBit(iOffset + 6, _fRefreshOnLoad, 5);
		provider.WriteUInt16(iOffset + 8, _crcSum);
		provider.WriteUInt16(iOffset + 10, _cFields);
		provider.WriteUInt16(iOffset + 12, _cLabel);
		provider.WriteUInt16(iOffset + 14, _cRecords);
		provider.WriteUInt16(iOffset + 16, _iStmRecordsOfst);
		provider.WriteUInt16(iOffset + 18, _cchServerClass);
		iOffset += DEF_RECORD_SIZE;
		// The character count is not written again here, because offset 18 already holds it.
		// iOffset is advanced by ref past the string bytes.
		provider.WriteStringNoLenUpdateOffset(ref iOffset, _strServerClass_Buffer, (_utf16strBHandler == true));
		this.m_iLength = iOffset - size00;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		// Needs the string set by ParseStructure or SetText; after the parameterless constructor
		// it is null and this line throws. Example: "ABC" gives 20 + 3 + 1 = 24 bytes, or 27 bytes
		// when stored as UTF-16.
		int itemSize = _strServerClass_Buffer.Length;
		int iOffset = DEF_RECORD_SIZE + itemSize + 1;
		if (_utf16strBHandler == true)
			iOffset += itemSize;
		return iOffset;
	}
	#endregion

	public void ValidateRange(IXLSRange serverRange)
	{
		// Only a null range is rejected. Any non-null range passes without further checks.
		if (serverRange == null)
			throw new ArgumentNullException("serverRange");
	}
}
