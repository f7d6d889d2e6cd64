/*
 * Reads and writes a record made of a 2-byte bucket size followed by 8-byte bucket entries, each
 * an ExtSstInfoSubRecord. AfterDataLoaded parses the raw bytes into the entries, and
 * InfillInternalData rebuilds the byte buffer from them. Serialize first calls
 * UpdateBucketOffsets, which takes string positions and lengths from the linked SstRecord, so
 * SetSourceStream and SetBuckets must both have been called before writing. Each entry then
 * describes the first string of its bucket.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 0282
[System.CLSCompliant(false)]
[RecordType(TBIFFRecord.ExtSST)]
internal class ExtSstRecord : RawDataRecord
{
	private ushort m_bucketSize;
	private ExtSstInfoSubRecord[] m_buckets;
	private bool m_isCompressed = false;
	private SstRecord m_sourceStream = null;

	public ushort GetBucketSize()
	{
		return m_bucketSize;
	}

	public void SetBucketSize(ushort value)
	{
		m_bucketSize = value;
	}

	public ExtSstInfoSubRecord[] GetBuckets()
	{
		return m_buckets;
	}

	public void SetBuckets(ExtSstInfoSubRecord[] value)
	{
		m_buckets = value;
	}

	public int GetReservedSize()
	{
		return 0;
	}

	public bool IsCompressed()
	{
		return m_isCompressed;
	}

	public SstRecord GetSourceStream()
	{
		return m_sourceStream;
	}

	public void SetSourceStream(SstRecord value)
	{
		m_sourceStream = value;
	}

	public ExtSstRecord()
	{
		// Bucket size defaults to 8 until AfterDataLoaded replaces it with the stored value.
		m_bucketSize = 8;
	}

	public ExtSstRecord(int length) : base(length)
	{
		m_bucketSize = 8;
	}

	public override int Serialize(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int position)
	{
		UpdateBucketOffsets();
		return base.Serialize(writer, provider, encryptor, position);
	}

	public override void AfterDataLoaded()
	{
		m_bucketSize = ReadUInt16(0);
		// For example, a length of 26 gives (26 - 2) / 8 = 3 entries; any leftover bytes that do
		// not fill an entry are not parsed as one.
		int count = (m_iLength - 2) / 8;
		int dataLength = m_iLength - 2;
		if (dataLength % 8 != 0)
		{
			// With leftover bytes, the last four bytes are read as an Int32, and a value of 10
			// marks the record as compressed.
			if (dataLength % 4 == 0)
			{
				m_isCompressed = ReadInt32(m_iLength - 4) == 10;
			}
			else
			{
				m_isCompressed = ReadInt32(m_iLength - 4) == 10;
				// When the leftover is not a multiple of 4, a compressed flag is rejected with a
				// RecordFormatException.
				if (m_isCompressed)
					throw new RecordFormatException(RecordTableEnumerator.b("", 18));
			}
		}

		m_buckets = new ExtSstInfoSubRecord[count];
		int offset = 2;
		using (DataProvider provider = new DataProvider(Data))
		{
			for (int i = 0; i < count; i++)
			{
				ExtSstInfoSubRecord entry = (ExtSstInfoSubRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtSSTInfoSub);
				// Gives each entry its absolute stream position, which is the record's position
				// plus the entry's offset in the data.
				entry.StreamPos = StreamPos + offset;
				entry.ParseStructure(provider, offset, 8, ExcelVersion.Version97to2003);
				m_buckets[i] = entry;
				offset += 8;
			}
		}
	}

	public override void InfillInternalData(ExcelVersion version)
	{
		// Sized by GetStoreSize as 2 + 8 × entries, so three buckets need 26 bytes.
		Data = new byte[GetStoreSize(ExcelVersion.Version97to2003)];
		this.WriteUInt16(0, m_bucketSize);
		m_iLength = 2;
		if (m_buckets == null)
			return;

		int count = m_buckets.Length;
		for (int i = 0; i < count; i++)
		{
			// Here StreamPos is the entry's offset within this record's data, not a position in
			// the stream.
			m_buckets[i].StreamPos = m_iLength;
			this.WriteBytes(m_iLength, m_buckets[i].Data, 0, 8);
			m_iLength += 8;
		}
	}

	/// <summary>
	/// Fills one entry per bucketSize strings. With 20 strings and a bucket size of 8, indices 0, 8
	/// and 16 are used, so m_buckets needs at least 3 entries. Nothing is written when UniqueCount
	/// is zero or less.
	/// </summary>
	public void UpdateBucketOffsets()
	{
		int streamPos = (int)m_sourceStream.StreamPos;
		int stringCount = (int)m_sourceStream.UniqueCount;
		if (stringCount <= 0)
			return;

		int[] lengths = m_sourceStream.Lengths;
		int[] offsets = m_sourceStream.Offsets;
		int index = 0;
		int bucketIndex = 0;
		while (index < stringCount)
		{
			int length = lengths[index];
			ExtSstInfoSubRecord entry = m_buckets[bucketIndex];
			entry.StreamPosition = streamPos + offsets[index];
			// Stores the length of the bucket's first string, truncated to ushort.
			entry.RecordCount = (ushort)length;
			index += GetBucketSize();
			bucketIndex++;
		}
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		int count = m_buckets == null ? 0 : m_buckets.Length;
		return 2 + count * 8;
	}
}
