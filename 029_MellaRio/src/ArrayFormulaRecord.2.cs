using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;


[CLSCompliant(false)]
[RecordType(TBIFFRecord.Array)]
internal class ArrayFormulaRecord
	: BiffRecordRaw, IFieldSerializer, ICloneable, IBiffSerializable, IRecordStorage
{
	#region Constants

	private const int DefaultRecordSize = 14;
	private const int MinimumRecordSize = 14;

	#endregion

	#region Fields

	/// <summary>
	/// Index to first row.
	/// </summary>
	[FieldLayout(0, 2)]
	int m_iFirstRow;
	/// <summary>
	/// Index to last row.
	/// </summary>
	[FieldLayout(2, 2)]
	int m_iLastRow;
	/// <summary>
	/// Index to first column.
	/// </summary>
	[FieldLayout(4, 1)]
	int m_iFirstColumn;
	/// <summary>
	/// Index to last column.
	/// </summary>
	[FieldLayout(5, 1)]
	int m_iLastColumn;
	/// <summary>
	/// Option flags.
	/// </summary>
	[FieldLayout(6, 2)]
	ushort m_usOptions;
	/// <summary>
	/// Recalculate always
	/// </summary>
	[FieldLayout(6, 0, TFieldType.Bit)]
	bool m_bAlwaysRecalculate;
	/// <summary>
	/// Recalculate on load.
	/// </summary>
	[FieldLayout(6, 1, TFieldType.Bit)]
	bool m_bCalculateOnLoad;
	/// <summary>
	/// Reserved. Must be zero.
	/// </summary>
	[FieldLayout(8, 4, true)]
	int m_iReserved;
	/// <summary>
	/// Length of the following array formula, in bytes.
	/// </summary>
	[FieldLayout(12, 2)]
	ushort m_usFormulaLength;

	private byte[] m_arrFormulaBytes;

	/// <summary>
	/// Parsed expression.
	/// </summary>
	private Ptg[] m_arrExpression;

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets index to first row.
	/// </summary>
	public int FirstRow
	{
		get
		{
			return m_iFirstRow;
		}
		set
		{
			m_iFirstRow = value;
		}
	}

	/// <summary>
	/// Gets or sets index to last row.
	/// </summary>
	public int LastRow
	{
		get
		{
			return m_iLastRow;
		}
		set
		{
			m_iLastRow = value;
		}
	}

	/// <summary>
	/// Gets or sets index to first column.
	/// </summary>
	public int FirstColumn
	{
		get
		{
			return m_iFirstColumn;
		}
		set
		{
			m_iFirstColumn = value;
		}
	}

	/// <summary>
	/// Gets or sets index to last column.
	/// </summary>
	public int LastColumn
	{
		get
		{
			return m_iLastColumn;
		}
		set
		{
			m_iLastColumn = value;
		}
	}

	/// <summary>
	/// Gets the length of the following array formula, in bytes.
	/// </summary>
	public ushort FormulaLength2
	{
		get
		{
			return m_usFormulaLength;
		}
	}

	/// <summary>
	/// Gets or sets formula.
	/// </summary>
	public byte[] FormulaBytes
	{
		get
		{
			return m_arrFormulaBytes;
		}
		set
		{
			m_arrFormulaBytes = value;

			m_usFormulaLength = (value == null) ? (ushort)0 : (ushort)value.Length;
		}
	}

	/// <summary>
	/// Gets or sets formula.
	/// </summary>
	public Ptg[] Formula
	{
		get
		{
			return m_arrExpression;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			int iLength;
			m_arrFormulaBytes = MellaRio.Core.Spreadsheet.FormulaUtil.PtgArrayToByteArray(value, out iLength, ExcelVersion.Version2007);
			m_usFormulaLength = (ushort)iLength;
			m_arrExpression = value;
		}
	}

	/// <summary>
	/// Gets the reserved value.
	/// </summary>
	public int ChainValue2
	{
		get
		{
			return m_iReserved;
		}
	}

	public override int RecordSize
	{
		get
		{
			return DefaultRecordSize;
		}
	}

	/// <summary>
	/// Gets or sets recalculate always.
	/// </summary>
	public bool AlwaysRecalculate2
	{
		get
		{
			return m_bAlwaysRecalculate;
		}
		set
		{
			m_bAlwaysRecalculate = value;
		}
	}

	/// <summary>
	/// Gets or sets recalculate on load.
	/// </summary>
	public bool CalculateOnLoad
	{
		get
		{
			return m_bCalculateOnLoad;
		}
		set
		{
			m_bCalculateOnLoad = value;
		}
	}

	/// <summary>
	/// Gets option flags.
	/// </summary>
	public ushort Flags2
	{
		get
		{
			return m_usOptions;
		}
	}

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="ArrayFormulaRecord"/> class.
	/// </summary>
	public ArrayFormulaRecord()
	{
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="ArrayFormulaRecord"/> class.
	/// </summary>
	/// <param name="stream">Source stream</param>
	/// <param name="recordLength">Record length</param>
	public ArrayFormulaRecord(System.IO.Stream stream, out int recordLength)
		: base(stream, out recordLength)
	{
	}

	public ArrayFormulaRecord(int code)
		: base(code)
	{
	}

	/// <summary>
	/// Parses record's data from stream.
	/// </summary>
	/// <param name="iOffset">Start record position.</param>
	public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
		int iOffset, int iLength, ExcelVersion version)
	{
		iOffset = ReadFields((IFieldSerializer)this, provider, iOffset, version);

		m_usOptions = provider.ReadUInt16(iOffset);
		m_bAlwaysRecalculate = provider.ReadBit(iOffset, 0);
		m_bCalculateOnLoad = provider.ReadBit(iOffset, 1);
		iOffset += 2;

		m_iReserved = provider.ReadInt32(iOffset);
		iOffset += 4;

		m_usFormulaLength = provider.ReadUInt16(iOffset);
		iOffset += 2;

		int iFormulaEnd;
		m_arrExpression = MellaRio.Core.Spreadsheet.FormulaUtil.ParseExpression(provider, iOffset, m_usFormulaLength, out iFormulaEnd, version);
		m_arrFormulaBytes = new byte[iFormulaEnd - iOffset];
		provider.ReadArray(iOffset, m_arrFormulaBytes);
	}

	/// <summary>
	/// Saves data into wrapped array, start from iOffset.
	/// </summary>
	public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffsetar, ExcelVersion version)
	{
		m_iReserved = 0;

		var rangeOffset = iOffsetar;

		Ptg[] ptgs = m_arrExpression;
		int iLength;
		m_arrFormulaBytes = MellaRio.Core.Spreadsheet.FormulaUtil.PtgArrayToByteArray(ptgs, out iLength, version);
		m_usFormulaLength = (ushort)iLength;

		iOffsetar = WriteFields((IFieldSerializer)this, provider, iOffsetar, version);

		provider.WriteUInt16(iOffsetar, m_usOptions);
		provider.WriteBit(iOffsetar, m_bAlwaysRecalculate, 0);
		provider.WriteBit(iOffsetar, m_bCalculateOnLoad, 1);
		iOffsetar += 2;

		provider.WriteInt32(iOffsetar, m_iReserved);
		iOffsetar += 4;

		provider.WriteUInt16(iOffsetar, m_usFormulaLength);
		iOffsetar += 2;

		m_iLength = (iOffsetar - rangeOffset);

		int iFormulaLen = m_arrFormulaBytes.Length;
		provider.WriteBytes(iOffsetar, m_arrFormulaBytes, 0, iFormulaLen);
		m_iLength += iFormulaLen;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		int len = 14 + DataValidationRecord.GetPtgsSize(m_arrExpression, version, true);
		if (version != ExcelVersion.Version97to2003)
		{
			len += 10;
		}
		return len;
	}

	public static int
		WriteFields(IFieldSerializer owner, MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset, ExcelVersion version)
	{
		switch (version)
		{
			case ExcelVersion.Version97to2003:
				{
					provider.WriteUInt16(iOffset, (ushort)owner.FirstRow);
					iOffset += 2;

					provider.WriteUInt16(iOffset, (ushort)owner.LastRow);
					iOffset += 2;

					provider.WriteByte(iOffset, (byte)owner.FirstColumn);
					iOffset++;

					provider.WriteByte(iOffset, (byte)owner.LastColumn);
					iOffset++;
				}
				break;

			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
				{
					provider.WriteInt32(iOffset, owner.FirstRow);
					iOffset += 4;

					provider.WriteInt32(iOffset, owner.LastRow);
					iOffset += 4;

					provider.WriteInt32(iOffset, owner.FirstColumn);
					iOffset += 4;

					provider.WriteInt32(iOffset, owner.LastColumn);
					iOffset += 4;
				}
				break;

			default:
				throw new ArgumentOutOfRangeException("version");
		}

		return iOffset;
	}

	/// <summary>
	/// Read record from provider.
	/// </summary>
	/// <param name="provider">Source provider.</param>
	/// <param name="iOffset">Offset in provider to read from.</param>
	/// <returns>iOffset + lenght of read record.</returns>
	public static int
		ReadFields(IFieldSerializer owner, MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset, ExcelVersion version)
	{
		switch (version)
		{
			case ExcelVersion.Version97to2003:
				{
					owner.FirstRow = (int)provider.ReadUInt16(iOffset);
					iOffset += 2;

					owner.LastRow = (int)provider.ReadUInt16(iOffset);
					iOffset += 2;

					owner.FirstColumn = (int)provider.ReadByte(iOffset);
					iOffset++;

					owner.LastColumn = (int)provider.ReadByte(iOffset);
					iOffset++;
				}
				break;

			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
				{
					owner.FirstRow = provider.ReadInt32(iOffset);
					iOffset += 4;

					owner.LastRow = provider.ReadInt32(iOffset);
					iOffset += 4;

					owner.FirstColumn = provider.ReadInt32(iOffset);
					iOffset += 4;

					owner.LastColumn = provider.ReadInt32(iOffset);
					iOffset += 4;
				}
				break;

			default:
				throw new ArgumentOutOfRangeException("version");
		}

		return iOffset;
	}

	public override bool Equals(object obj)
	{
		ArrayFormulaRecord r = obj as ArrayFormulaRecord;

		if (r == null)
		{
			return base.Equals(obj);
		}

		return (r.FirstRow == FirstRow
			&& r.FirstColumn == FirstColumn
			&& r.LastColumn == LastColumn
			&& r.LastRow == LastRow
			&& Ptg.CompareArrays(r.m_arrExpression, m_arrExpression)
			);
	}

	public override int GetHashCode()
	{
		return FirstColumn.GetHashCode() ^ FirstRow.GetHashCode() ^ LastColumn.GetHashCode() ^ LastRow.GetHashCode();
	}


	#region ICloneable Members

	public object Clone()
	{
		ArrayFormulaRecord result = (ArrayFormulaRecord)base.Clone();
		result.m_arrFormulaBytes = ArrayCloner.CloneArray(m_arrFormulaBytes);
		result.m_arrExpression = ArrayCloner.CloneArray(m_arrExpression);
		return result;
	}

	#endregion
}
