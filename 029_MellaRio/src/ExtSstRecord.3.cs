/*
 * Holds the ExtSST record, an index into the shared-strings record that keeps one 8-byte entry for
 * every BucketSize-th string. ParseStructure reads a 16-bit bucket size and then as many whole
 * 8-byte entries as fit. BuildStore writes them back in the same layout. Write first calls
 * UpdateEntryOffsets, which recomputes each entry's absolute stream position and offset from
 * SourceRecord, so SourceRecord must be set and Entries sized to match before writing.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

[RecordType(TBIFFRecord.ExtSST)]
[CLSCompliant(false)]
internal class ExtSstRecord : BiffRecordBase2
{

	public ushort BucketSize
	{
		get { return bucketSize; }
		set { bucketSize = value; }
	}

	public ExtSstEntry[] Entries
	{
		get { return entries; }
		set { entries = value; }
	}
	public override int FixedSize
	{
		get { return 0; }
	}
	public bool HasExtraInfo
	{
		get { return hasExtraInfo; }
	}



	public BufferAllocator SourceRecord
	{
		get { return sourceRecord; }
		set { sourceRecord = value; }
	}

	public ExtSstRecord()
	{
		bucketSize = 0x0008;
	}

	public ExtSstRecord(int iLength)
		: base(iLength)
	{
		bucketSize = 0x0008;
	}

	public override int Write(System.IO.BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int iContinueSize)
	{
		UpdateEntryOffsets();
		return base.Write(writer, provider, encryptor, iContinueSize);
	}

	public override void ParseStructure()
	{
		bucketSize = ReadUInt16(0);

		// Any trailing bytes past whole entries are not parsed as an entry: a length of 29 gives
		// (29 - 2) / 8 = 3 entries.
		int numberCount = (m_iLength - 2) / 8;

		int length = m_iLength - 2;

		// On a partial tail, HasExtraInfo records whether the last four bytes read as 10; the
		// record is rejected only when such a tail is also not a multiple of 4.
		if (length % 8 != 0)
		{
			hasExtraInfo = ReadInt32(m_iLength - 4) == 10;

			if (length % 4 != 0 && hasExtraInfo)
			{
				throw new RecordFormatException("Invalid ExtSST record length.");
			}
		}

		this.Entries = new ExtSstEntry[numberCount];
		int pos = 2;

		ExtSstEntry sub;

		using (BiffDataReader reader = new BiffDataReader(this.Data))
		{
			for (int i = 0; i < numberCount; i++)
			{

				sub = (ExtSstEntry)RecordFactory.CreateNewRecordObject(TBIFFRecord.ExtSSTInfoSub);
				// Parsed entries carry absolute stream positions: record start plus 2, 10, 18 and
				// so on.
				sub.StreamPos = StreamPos + pos;
				sub.ParseStructure(reader, pos, 8, ExcelVersion.Version97to2003);
				this.Entries[i] = sub;

				pos += 8;

			}
		}

		return;
	}


	public override void BuildStore(ExcelVersion version)
	{

		this.Data = new byte[GetStoreSize(ExcelVersion.Version97to2003)];
		WriteUInt16(0, bucketSize);

		// m_iLength is rebuilt from 2 as entries are copied; with null Entries the record keeps
		// only the bucket size.
		m_iLength = 2;

		if (this.Entries == null)
		{

			return;
		}

		for (int i = 0, count = this.Entries.Length; i < count; i++)
		{
			// Here StreamPos is the entry's offset inside this record's data, not an absolute
			// stream position as in ParseStructure.
			this.Entries[i].StreamPos = m_iLength;
			WriteArray(m_iLength, this.Entries[i].Data, 0, 8);
			m_iLength += 8;
		}

	}
	public void UpdateEntryOffsets()
	{
		int[] offsets = null;
		int[] positions = null;

		int sstPos;
		int sstSize;
		int i;
		int entryIndex;



		sstPos = (int)sourceRecord.StreamPos;


		sstSize = (int)sourceRecord.DataSize;
		i = 0;
		entryIndex = 0;

		if (sstSize > 0)
		{
			offsets = sourceRecord.StringOffsets;
			positions = sourceRecord.StringPositions;

			// Each pass jumps BucketSize strings and fills the next entry: 20 strings with bucket
			// size 8 visit strings 0, 8 and 16, so at least three entries are needed.
			while (i < sstSize)
			{
				int offset = offsets[i];
				ExtSstEntry record = entries[entryIndex];
				record.StreamPosition = sstPos + positions[i];
				record.Offset = (ushort)offset;
				i += BucketSize;
				entryIndex++;
			}
		}
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		int count = entries == null ? 0 : entries.Length;
		// Three entries give 2 + 3 * 8 = 26 bytes.
		return 2 + count * 8;
	}

	#region Variables

	private ushort bucketSize = 0x0008;
	private ExtSstEntry[] entries;
	private bool hasExtraInfo = false;
	private BufferAllocator sourceRecord;

	#endregion
}
