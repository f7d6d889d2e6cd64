/*
 * Reads and writes an index record made of four 32-bit values followed by a variable list of
 * 32-bit stream positions. ParseStructure reads the four fixed values, checks the record length,
 * and sizes the position array from the bytes that remain. InfillInternalData writes the fixed
 * values and then the array, and GetStoreSize reports 16 plus 4 per position. Before FillStream
 * writes the record, UpdateStreamPositions copies each DbCellRecord's StreamPos into the array.
 * This means the entries given through SetRecordEntries must already sit at their final positions,
 * and the array must already have a slot for each of them.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;
using System.IO;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Index)]
class IndexRecord2 : BiffRecordRaw, IRecordStorage
{
	private const int DATA_SIZE = 16;
	private const int ELEMENT_SIZE = 4;
	[FieldLayout(0, ELEMENT_SIZE, true)]private int m_iBOFOffset;
	[FieldLayout(4, ELEMENT_SIZE, true)]private int m_iCellsOffset;
	[FieldLayout(8, ELEMENT_SIZE, true)]private int m_iHyperlinkOffset;
	[FieldLayout(12, ELEMENT_SIZE, true)]private int m_iNameOffset;
	private Int32[] m_aRowChunksOffset;

	private List<DbCellRecord> m_cellRecords;

	#region Properties
	public int SecondValue()
	{
		return m_iCellsOffset;
	}

	public void SetSecondValue(int value)
	{
		m_iCellsOffset = value;
	}

	public int ThirdValue()
	{
		return m_iHyperlinkOffset;
	}

	public void SetThirdValue(int value)
	{
		m_iHyperlinkOffset = value;
	}

	public int[] StreamPositions()
	{
		return m_aRowChunksOffset;
	}

	public void SetStreamPositions(int[] value)
	{
		if( value == null )
			throw new ArgumentNullException();
		// Null throws, and so does any array with more than 2048 positions.
		if( value.Length > 2048 )
			throw new ArgumentOutOfRangeException( "value" );

		m_aRowChunksOffset = value;
	}

	public int FirstValue()
	{
		return m_iBOFOffset;
	}

	public int FourthValue()
	{
		return m_iNameOffset;
	}

	public override int MinimumRecordSize => FixedSize();
	public int FixedSize()
	{
		return DATA_SIZE;
	}

	internal List<DbCellRecord> RecordEntries()
	{
		return m_cellRecords;
	}

	internal void SetRecordEntries(List<DbCellRecord> value)
	{
		m_cellRecords = value;
	}
	#endregion

	#region Constructor
	public IndexRecord2()
	{
	}

	public IndexRecord2(System.IO.Stream stream, out int iLen)
		:base(stream, out iLen)
	{
            
	}

	public IndexRecord2(int iRecordCode) :
		base(iRecordCode)
	{
	}

	#endregion

	public override int FillStream(System.IO.BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int offset)
	{
		// The positions are refreshed right before serializing, so the written values are the cell
		// records' current StreamPos values.
		UpdateStreamPositions();

		return base.FillStream(writer, provider, encryptor, offset);
	}


	#region Parse & Serialize
	public override void ParseStructure(DataProvider provider, int offset, int iContinuePosition, ExcelVersion version)
	{
		m_iBOFOffset = provider.ReadInt32(offset);
		offset += ELEMENT_SIZE;
		m_iCellsOffset = provider.ReadInt32(offset);
		offset += ELEMENT_SIZE;
		m_iHyperlinkOffset = provider.ReadInt32(offset);
		offset += ELEMENT_SIZE;
		m_iNameOffset = provider.ReadInt32(offset);
		offset += ELEMENT_SIZE;
		
		// The length must be at least 16 and a multiple of 4 before the array is sized. For
		// example, a length of 28 gives (28 - 16) / 4 = 3 positions.
		VerifyTotalSize();
		m_aRowChunksOffset = new Int32[ (this.m_iLength - DATA_SIZE)/ELEMENT_SIZE];
		// The loop stops at whichever comes first: the array is full, or offset reaches m_iLength.
		for(int i = 0; i < m_aRowChunksOffset.Length && offset < m_iLength; i++)
		{
			m_aRowChunksOffset[i] = provider.ReadInt32(offset);
			offset += ELEMENT_SIZE;
		}
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		// The length is taken from GetStoreSize, so it matches the 16 fixed bytes plus 4 for each
		// position written below.
		m_iLength = GetStoreSize(version);
		provider.WriteInt32( iOffset, m_iBOFOffset );
		iOffset += ELEMENT_SIZE;
		provider.WriteInt32( iOffset, m_iCellsOffset );
		iOffset += ELEMENT_SIZE;
		provider.WriteInt32( iOffset, m_iHyperlinkOffset );
		iOffset += ELEMENT_SIZE;
		provider.WriteInt32( iOffset, m_iNameOffset );
		iOffset += ELEMENT_SIZE;

		// With no array, only the 16 fixed bytes are written, which matches GetStoreSize returning
		// 16.
		if( m_aRowChunksOffset != null )
		{
			int iCount = m_aRowChunksOffset.Length;
			for(int i = 0; i < iCount; i++)
			{
				provider.WriteInt32( iOffset, m_aRowChunksOffset[i] );
				iOffset += ELEMENT_SIZE;
			}
		}
	}

	private void VerifyTotalSize()
	{
		if( m_iLength < DATA_SIZE || m_iLength%ELEMENT_SIZE != 0 )
			throw new RecordFormatException("EOF具有不正确的长度。");
	}

	public void UpdateStreamPositions()
	{
		// With no cell records this does nothing. Otherwise m_aRowChunksOffset must exist and hold
		// at least as many slots as there are cell records.
		if( m_cellRecords != null )
		{
			int count = m_cellRecords.Count;

			for(int i = 0; i < count; i++)
			{
				long iRowPos = m_cellRecords[i].StreamPos;
				// The long stream position is narrowed to a 32-bit int for storage.
				m_aRowChunksOffset[i] = (int)iRowPos;
					
			}
		}
	}
	
	public override int GetStoreSize(ExcelVersion version)
	{
		int iBlocksCount = 0;
		if( m_aRowChunksOffset != null )
			iBlocksCount = m_aRowChunksOffset.Length;
		// For example, 3 positions give 16 + 4 × 3 = 28 bytes.
		return DATA_SIZE + ELEMENT_SIZE*iBlocksCount;
	}
	#endregion
}
