/*
 * A record that holds a cell range, a reserved word and one formula kept in two forms: raw bytes
 * and parsed tokens. The range fields are read and written by ArrayFormulaRecord helpers, which
 * return the offset after them. The reserved ushort, the token length and the token bytes follow.
 * InfillInternalData writes only the raw bytes, so tokens changed through SetParsedTokens do not
 * change the output unless SetFormulaBytes is also called.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.SharedFormula2)]
internal partial class SharedFormulaRecord2 : BiffRecordRaw, ISizeSetter, IRecordStorage
{
	private const int length = 10;
	[FieldLayout(0, 2)]
	private int _firstRow;
	[FieldLayout(2, 2)]
	private int _lastRow;
	[FieldLayout(4, 1)]
	private int _firstColumn;
	[FieldLayout(5, 1)]
	private int _lastColumn;
	[FieldLayout(6, 2)]
	private ushort _unknown1;
	[FieldLayout(8, 2)]
	private ushort _tokensSize;
	/// <summary>
	/// ushort tokensize
	/// byte[tokensize]
	/// </summary>
	private byte[] _tokens;
	private Ptg[] _parsedTokens;

	public SharedFormulaRecord2()
	{
	}
	public SharedFormulaRecord2(System.IO.Stream stream, out int iLen)
		: base(stream, out iLen)
	{
	}

	public SharedFormulaRecord2(int iLen)
		:base(iLen)
	{
	}

	public ushort GetReserved()
	{
		return _unknown1;
	}

	public int GetFirstCol()
	{
		return _firstColumn;
	}

	public void SetFirstCol(int value)
	{
		_firstColumn = value;
	}

	public int GetLastCol()
	{
		return _lastColumn;
	}

	public void SetLastCol(int value)
	{
		_lastColumn = value;
	}

	public int GetFirstRow()
	{
		return _firstRow;
	}

	public void SetFirstRow(int value)
	{
		_firstRow = value;
	}

	public int GetLastRow()
	{
		return _lastRow;
	}

	public void SetLastRow(int value)
	{
		_lastRow = value;
	}

	public ushort GetFormulaLength()
	{
		return _tokensSize;
	}

	public byte[] GetFormulaBytes()
	{
		return _tokens;
	}

	public void SetFormulaBytes(byte[] value)
	{
		_tokens = value;
		// A null array sets the length to 0. An array longer than 65535 bytes wraps when cast to
		// ushort.
		_tokensSize = (_tokens == null) ? (ushort)0 : (ushort)_tokens.Length;
	}

	public Ptg[] GetParsedTokens()
	{
		return _parsedTokens;
	}

	public void SetParsedTokens(Ptg[] value)
	{
		_parsedTokens = value;
	}

	/// <summary>
	/// Reports 8 as the smallest body accepted for this record.
	/// </summary>
	public override int MinimumRecordSize => GetRecordSize();
	public int GetRecordSize()
	{
		return 8;
	}

	public override void ParseStructure(DataProvider provider, int iOffset, int iLen, ExcelVersion version)
	{
		// UpdateFormula fills the range fields and returns the offset just past them.
		iOffset = ArrayFormulaRecord.UpdateFormula(this, provider, iOffset, version);
		_unknown1 = provider.ReadUInt16(iOffset);
		iOffset += 2;
		_tokensSize = provider.ReadUInt16(iOffset);
		iOffset += 2;

		// The buffer is sized from the stored length; a length of 0 gives an empty array.
		_tokens = new byte[_tokensSize];
		provider.ReadArray(iOffset, _tokens);

		int iLenParsed;
		// Parses from the same offset as the raw copy, so both fields describe the same bytes.
		_parsedTokens = FormulaUtil.ReadTokensWithOffset(provider, iOffset, _tokensSize, out iLenParsed, version);
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		iOffset = ArrayFormulaRecord.SerializeFields(this, provider, iOffset, version);
		provider.WriteUInt16(iOffset, _unknown1);
		iOffset += 2;
		provider.WriteUInt16(iOffset, _tokensSize);
		iOffset += 2;
		// Writes exactly _tokensSize bytes, so _tokens must hold at least that many.
		// SetFormulaBytes keeps the two in step.
		provider.WriteBytes(iOffset, _tokens, 0, _tokensSize);
		m_iLength = iOffset + _tokensSize;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		// Example: a 5-byte formula gives 15 bytes for 97-2003 and 25 bytes for any other version.
		int iTokensCount = _tokensSize;
		int iOffset = 10 + iTokensCount;
		switch (version)
		{
			case ExcelVersion.Version97to2003:
				{
					break;
				}
			default:
				{
					iOffset += 10;
					break;
				}
		}

		return iOffset;
	}
}
