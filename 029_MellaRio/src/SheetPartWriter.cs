internal partial class SheetPartWriter 
{ 
	private Hyperlink3 hyperlink; 
	/// <summary>
	/// Collects the whole part in memory; Save closes the stream and sets it to null, so each
	/// instance can be saved only once.
	/// </summary>
	private System.IO.MemoryStream stream; 
	private SpreadsheetPackageWriter packageWriter; 
	internal SheetPartWriter(SpreadsheetPackageWriter writer, Hyperlink3 source)
	{
		packageWriter = writer;
		hyperlink = source;
		stream = new System.IO.MemoryStream();
	}
	internal void Save(string name, ArchiveWriter target)
	{
		// The body must be complete before the stream is handed to WriteStreamEntry.
		WriteBody();
		SpreadsheetPackageWriter.WriteStreamEntry(name, stream, target);
		stream.Close();
		stream = null;
	}
	/// <summary>
	/// Writes the defined name, the sub-address list when one exists, the entries and the details,
	/// then id 588, the record that ends RecordReader2.Read.
	/// </summary>
	private void WriteBody()
	{
		DefinedNameRecord definedNameRecord = new DefinedNameRecord();
		definedNameRecord.WriteDefinedName(hyperlink);
		definedNameRecord.WriteTo(stream);
		if (hyperlink.SubAddresses() != null)
		{
			BlobListPayload blobListPayload = new BlobListPayload(hyperlink);
			blobListPayload.WriteTo(stream);
		}
		WriteEntries();
		WriteDetails();
		BiffRecord endRecord = new BiffRecord(588);
		endRecord.WriteTo(stream);
	}
	/// <summary>
	/// Each entry is written as its text record, an optional raw payload, the coordinate packet and
	/// a 587 terminator, the sequence ReadEntry expects.
	/// </summary>
	private void WriteEntries()
	{
		System.Collections.ArrayList arrayList = hyperlink.Entries();
		int count = arrayList.Count;
		if (count != 0)
		{
			int i = 0;
			CellRecord3 cell;
			for (; i < count; i++)
			{
				cell = (CellRecord3)arrayList[i];
				TextRecord3 textRecord = new TextRecord3(cell);
				textRecord.WriteTo(stream);
				if (cell.Payload() != null)
				{
					RawPayload rawPayload = new RawPayload(cell);
					rawPayload.WriteTo(stream);
				}
				CoordinatePacket coordinatePacket = new CoordinatePacket(hyperlink, cell);
				coordinatePacket.WriteTo(stream);
				BiffRecord endRecord = new BiffRecord(587);
				endRecord.WriteTo(stream);
			}
		}
	}
	private void WriteDetails()
	{
		string[] array = hyperlink.SubAddresses();
		if (array == null || array.Length == 0)
		{
			return;
		}
		// The first pass only checks whether any sub-address has a detail; if none does, no detail
		// records are written.
		int num = array.Length;
		bool flag = false;
		for (int i = 0; i < num; i++)
		{
			if (hyperlink.FindDetail(array[i]) != null)
			{
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			return;
		}
		for (int i = 0; i < num; i++)
		{
			SortedRecordList2 detail = hyperlink.FindDetail(array[i]);
			if (detail != null)
			{
				bool flag2 = false;
				object obj = detail.GetStore().GetValue(ContentKind.Format);
				if (obj != null)
				{
					if (((string)obj).Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString(" List 1", 13)))
					{
						flag2 = true;
					}
				}
				// The switch record carries the sub-address position i rather than the name, and
				// flag2 is true only when the Format value equals the decoded string.
				SwitchRecord switchRecord = new SwitchRecord(i, flag2);
				switchRecord.WriteTo(stream);
				if (detail.HasRecords)
				{
					System.Collections.ArrayList records = detail.Records;
					int count = records.Count;
					for (int j = 0; j < count; j++)
					{
						Packet packet = (Packet)records[j];
						// The 366 header carries the four bytes of GetPayloadLength, which
						// ReadDetail reads at offset 0 to pick its packet.
						BiffRecord header = new BiffRecord(366, packet.GetPayloadLength());
						header.WriteTo(stream);
						if (packet.HasPayload())
						{
							System.Collections.ArrayList values = packet.ReadAllEntries();
							int valueCount = values.Count;
							for (int k = 0; k < valueCount; k++)
							{
								DynamicValue value = (DynamicValue)values[k];
								WriteValue(value);
							}
						}
					}
				}
				// Each written detail is closed with an id-only 364 record, which matches the end
				// case in ReadDetail.
				BiffRecord endRecord = new BiffRecord(364);
				endRecord.WriteTo(stream);
			}
		}
	}
	/// <summary>
	/// Only the four listed kinds produce output; a value of any other kind writes nothing.
	/// </summary>
	private void WriteValue(DynamicValue a)
	{
		ValueKind8 kind = a.Kind;
		switch (kind)
		{
		case ValueKind8.Drawing:
		{
			FlagRecord flagRecord = new FlagRecord();
			flagRecord.WriteFlag(a);
			flagRecord.WriteTo(stream);
			return;
		}
		case ValueKind8.Image:
		{
			RecordPacket recordPacket = new RecordPacket();
			recordPacket.WriteRecord(a);
			recordPacket.WriteTo(stream);
			return;
		}
		case ValueKind8.SparkLine:
		{
			IntDoublePayload intDoublePayload = new IntDoublePayload();
			intDoublePayload.WriteMeasurement(a);
			intDoublePayload.WriteTo(stream);
			return;
		}
		case ValueKind8.Ememo:
		{
			StringPayload stringRecord = new StringPayload();
			stringRecord.WriteString(a);
			stringRecord.WriteTo(stream);
			return;
		}
		}
	}
} 
