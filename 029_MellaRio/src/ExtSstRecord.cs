using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Represents ExtSST record
/// </summary>
[RecordType(TBIFFRecord.ExtSST)]
[CLSCompliant(false)]
internal class ExtSstRecord : RawDataRecord
{
	#region Private Members

	private ushort stringsPerBucket_field;
	private ExtSstInfoSubRecord[] arrInfos;
	private bool bIsEmptyRecord;
	private SharedStringTable2 last;
	#endregion

	#region Properties
	/// <summary>
	/// Gets or sets strings per bucket.
	/// </summary>
	/// <value>The strings per bucket.</value>
	[System.CLSCompliant(false)]
	public ushort EntrySize
	{
		get
		{
			return stringsPerBucket_field;
		}
		set
		{
			stringsPerBucket_field = value;
		}
	}

	/// <summary>
	/// Gets or sets list of the ExtSSTInfoSubRecord records
	/// </summary>
	/// <value>The array infos.</value>
	public ExtSstInfoSubRecord[] Entries
	{
		get
		{
			return arrInfos;
		}
		set
		{
			arrInfos = value;
		}
	}

	public bool IsCompact
	{
		get
		{
			return bIsEmptyRecord;
		}
	}

	public SharedStringTable2 Reader
	{
		get
		{
			return last;
		}
		set
		{
			last = value;
		}
	}

	public override int GetRecordId()
	{
		return 0;
	}

	#endregion

	#region Constructors

	public ExtSstRecord()
		: base()
	{
		stringsPerBucket_field = 0x8;
	}

	public ExtSstRecord(int iRecord)
		: base(iRecord)
	{
		stringsPerBucket_field = 0x8;
	}
	#endregion


	#region Public Methods

	/// <summary>
	/// Writes record to a specified <see cref="T:System.IO.Stream"/>.
	/// Returns count of the written bytes.
	/// </summary>
	/// <param name="writer">Stream to write to.</param>
	/// <param name="dataProvider">Data provider that extracts record data from class.</param>
	/// <param name="encryptor">Encryptor that encrypts stream data.</param>
	/// <param name="streamPos">Current stream position.</param>
	public override int WriteRecord(BinaryWriter writer, DataProvider dataProvider, IEncryptor encryptor, int streamPos)
	{
		ReadEntryOffsets();
		return base.WriteRecord(writer, dataProvider, encryptor, streamPos);
	}

	/// <summary>
	/// Performs record specific record parsing.
	/// </summary>
	public override void ParseBody()
	{
		int iPosition = 2;
		stringsPerBucket_field = __n6b51d431df5d7f141cbececc(0);
		int iInfoLength = (m_iLength - 2) / 8;
		int iDataCount = m_iLength - 2;
		if (iDataCount % 8 != 0)
		{
			int iReaded;
			if (iDataCount % 4 == 0)
			{
				iReaded = ReadInt32(m_iLength - 4);
				bIsEmptyRecord = iReaded == 10;
			}
			else
			{
				iReaded = ReadInt32(m_iLength - 4);
				bIsEmptyRecord = iReaded == 10;
				if (bIsEmptyRecord)
					throw new TableLoadException(RecordTableEnumerator.b("", 13));
			}
		}

		arrInfos = new ExtSstInfoSubRecord[iInfoLength];

		ByteArrayDataProvider raw = new ByteArrayDataProvider(Data);
		try
		{
			for (int i = 0; i < iInfoLength; i++)
			{
				ExtSstInfoSubRecord subRecord = (ExtSstInfoSubRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtSSTInfoSub);
				subRecord.StreamPos = StreamPos + iPosition;
				subRecord.ParseStructure(raw, iPosition, 8, ExcelVersion.Version97to2003);

				arrInfos[i] = subRecord;
				iPosition += 8;
			}
		}
		finally
		{
			raw.Dispose();
		}
	}

	/// <summary>
	/// Performs any additional modifications before record serialization.
	/// </summary>
	/// <param name="version">Version of Excel file to save.</param>
	public override void SerializeEntries(ExcelVersion version)
	{
		Data = new byte[GetStoreSize(ExcelVersion.Version97to2003)];
		this.__n5feceb66ffc86f38d952786c(0, stringsPerBucket_field);
		m_iLength = 2;
		if (Entries == null)
			return;
		int i = 0, iCount = Entries.Length;
		for (i = 0; i < iCount; i++)
		{
			Entries[i].StreamPos = m_iLength;
			this.__n5feceb66ffc86f38d952786c(m_iLength, Entries[i].Data, 0, 8);

			m_iLength += 8;
		}
	}

	public void ReadEntryOffsets()
	{
		int iBase = (int)last.StreamPos;
		int iCount = (int)last.UniqueCount;
		if (iCount <= 0)
			return;

		int[] arrLengths = last.Lengths;
		int[] arrOffsets = last.Offsets;
		int iStringIndex = 0;
		int iInfoIndex = 0;
		while (iStringIndex < iCount)
		{
			int iLength = arrLengths[iStringIndex];
			ExtSstInfoSubRecord info = arrInfos[iInfoIndex];
			info.StreamPosition = iBase + arrOffsets[iStringIndex];
			info.RecordCount = (ushort)iLength;
			iStringIndex += EntrySize;
			iInfoIndex++;
		}
	}

	public override int GetBodySize(ExcelVersion version)
	{
		int iSize;
		if (arrInfos == null)
			iSize = 0;
		else
			iSize = arrInfos.Length;
		return 2 + iSize * 8;
	}
	#endregion

}
