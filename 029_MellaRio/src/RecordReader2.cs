internal partial class RecordReader2 
{ 
	private Hyperlink3 target; 
	private BinaryBufferReader reader; 
	private WorkbookPackageReader packageReader; 
	private int recordId; 
	private int skipLength; 
	/// <summary>
	/// Shared scratch holding the latest prefixed payload; every reader method overwrites it, so
	/// values must be taken out before the next read.
	/// </summary>
	private byte[] buffer; 
	/// <summary>
	/// Maps the file keys found in location records to FilePathInfo objects that supply the stored
	/// path.
	/// </summary>
	private System.Collections.Hashtable paths; 
	internal RecordReader2(WorkbookPackageReader source, Hyperlink3 hyperlink)
	{
		packageReader = source;
		target = hyperlink;
	}
	/// <summary>
	/// Reads records until id 588 and dispatches the four known ids; any other id is skipped by its
	/// unsigned variable-length size. The path table is kept for ReadLocation.
	/// </summary>
	internal void Read(BinaryBufferReader input, System.Collections.Hashtable pathTable)
	{
		reader = input;
		paths = pathTable;
		while (true)
		{
			recordId = reader.ReadVarInt();
			int categoryId = recordId;
			switch (categoryId)
			{
			case 359:
				ReadSubAddresses();
				break;
			case 360:
				ReadLocation();
				break;
			case 363:
				ReadDetail();
				break;
			case 577:
				ReadEntry();
				break;
			case 588:
				return;
			default:
				skipLength = reader.ReadVarUInt();
				reader.Skip(skipLength);
				break;
			}
		}
	}
	private void ReadEntry()
	{
		// The entry's text sits at offset 0, and the cell joins the entry list before any of its
		// sub-records are read.
		buffer = packageReader.ReadPrefixedBytes(reader);
		CellRecord3 cell = new CellRecord3(target);
		cell.SetText(BinaryCodec.ReadSizedString(buffer, 0));
		target.Entries().Add(cell);
		while (true)
		{
			recordId = reader.ReadVarInt();
			int id = recordId;
			switch (id)
			{
			case 585:
				buffer = packageReader.ReadPrefixedBytes(reader);
				// Payloads of four bytes or fewer are dropped, which leaves the cell's payload
				// unset.
				if (buffer.Length > 4)
				{
					int length = buffer.Length;
					cell.SetPayload(new byte[length]);
					System.Array.Copy(buffer, 0, cell.Payload(), 0, length);
				}
				break;
			case 586:
				buffer = packageReader.ReadPrefixedBytes(reader);
				// Expects at least six bytes: 16-bit flags at offset 0 and a 32-bit index at
				// offset 2.
				cell.SetFlags(System.BitConverter.ToUInt16(buffer, 0));
				cell.SetIndex(System.BitConverter.ToInt32(buffer, 2));
				break;
			case 587:
				// The end record has no payload, only the single zero length byte that
				// BiffRecord.WriteTo emits for id-only records.
				reader.Skip(1L);
				return;
			default:
				skipLength = reader.ReadVarUInt();
				reader.Skip(skipLength);
				break;
			}
		}
	}
	private void ReadDetail()
	{
		buffer = packageReader.ReadPrefixedBytes(reader);
		// Bytes 0 to 3 select the detail, which is created if absent, and bit 0 of byte 4 marks it
		// for the stored Format value.
		int index = System.BitConverter.ToInt32(buffer, 0);
		bool flag = (buffer[4] & 1) != 0;
		SortedRecordList2 detail = target.GetOrCreateDetail(index);
		if (flag)
		{
			detail.GetStore().SetValue(ContentKind.Format, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 18));
		}
		// Value records 367 to 371 go to the packet chosen by the most recent 366 record, so a 366
		// must come before them.
		Packet packet = null;
		while (true)
		{
			recordId = reader.ReadVarInt();
			int id = recordId;
			switch (id)
			{
			case 364:
				reader.Skip(1L);
				return;
			case 366:
				buffer = packageReader.ReadPrefixedBytes(reader);
				int recordIndex = System.BitConverter.ToInt32(buffer, 0);
				packet = detail.GetOrAddRecord(recordIndex);
				break;
			case 367:
				ReadEmpty(packet);
				break;
			case 368:
				ReadNumber(packet);
				break;
			case 369:
				ReadBoolean(packet);
				break;
			case 370:
				ReadError(packet);
				break;
			case 371:
				ReadText(packet);
				break;
			default:
				skipLength = reader.ReadVarUInt();
				reader.Skip(skipLength);
				break;
			}
		}
	}
	private void ReadEmpty(Packet packet)
	{
		buffer = packageReader.ReadPrefixedBytes(reader);
		// Every value record starts with a 32-bit field number, and the value follows at offset 4;
		// an empty record writes null for that field.
		int num = System.BitConverter.ToInt32(buffer, 0);
		packet.WriteField(num, null);
	}
	private void ReadNumber(Packet packet)
	{
		buffer = packageReader.ReadPrefixedBytes(reader);
		int num = System.BitConverter.ToInt32(buffer, 0);
		double value = System.BitConverter.ToDouble(buffer, 4);
		packet.WriteField(num, value);
	}
	private void ReadBoolean(Packet packet)
	{
		buffer = packageReader.ReadPrefixedBytes(reader);
		int num = System.BitConverter.ToInt32(buffer, 0);
		// Only a byte equal to 1 reads as true; any other byte gives false.
		bool value = buffer[4] == 1;
		packet.WriteField(num, value);
	}
	private void ReadError(Packet packet)
	{
		buffer = packageReader.ReadPrefixedBytes(reader);
		int num = System.BitConverter.ToInt32(buffer, 0);
		byte code = buffer[4];
		ErrorValue2 error = ToCellType(code);
		packet.WriteField(num, error);
	}
	/// <summary>
	/// Codes outside the seven listed map to Unknown instead of failing.
	/// </summary>
	internal static ErrorValue2 ToCellType(byte code)
	{
		switch (code)
		{
		case 0:
			return ErrorValue2.Null;
		case 7:
			return ErrorValue2.Div0;
		case 15:
			return ErrorValue2.Value;
		case 23:
			return ErrorValue2.Ref;
		case 29:
			return ErrorValue2.Name;
		case 36:
			return ErrorValue2.Num;
		case 42:
			return ErrorValue2.NA;
		default:
			return ErrorValue2.Unknown;
		}
	}
	private void ReadText(Packet packet)
	{
		buffer = packageReader.ReadPrefixedBytes(reader);
		int num = System.BitConverter.ToInt32(buffer, 0);
		string text = BinaryCodec.ReadSizedString(buffer, 4);
		packet.WriteField(num, text);
	}
	private void ReadSubAddresses()
	{
		buffer = packageReader.ReadPrefixedBytes(reader);
		int count = System.BitConverter.ToInt32(buffer, 0);
		int num = 4;
		// Before allocating, rejects a negative count or one larger than the bytes after the
		// four-byte count, raising InvalidDataException.
		if (count < 0 || count > buffer.Length - num)
		{
			throw new System.IO.InvalidDataException();
		}
		string[] array = new string[count];
		for (int i = 0; i < count; i++)
		{
			// ReadString advances num past each string, so the next one starts where the previous
			// one ended.
			array[i] = BinaryCodec.ReadString(buffer, ref num);
		}
		target.SubAddresses(array);
	}
	private void ReadLocation()
	{
		buffer = packageReader.ReadPrefixedBytes(reader);
		// Byte 0 is the link type and byte 1 is passed over; the two strings follow from offset 2.
		int num = 2;
		string a = BinaryCodec.ReadString(buffer, ref num);
		string text = BinaryCodec.ReadString(buffer, ref num);
		// A type byte other than 0, 1 or 2 leaves the target's kind and address unchanged.
		switch (buffer[0])
		{
		case 0:
			target.Kind(RecordKind2.File);
			// For file types the first string is a key into the path table and must be present
			// there.
			a = ((FilePathInfo)paths[a]).Path;
			target.Location(Hyperlink3.EncodeAddress(a, ValidationType.None));
			break;
		case 1:
			target.Kind(RecordKind2.Url);
			target.SetAddressWithPrefix(text, a);
			break;
		case 2:
			target.Kind(RecordKind2.FileWithLocation);
			a = ((FilePathInfo)paths[a]).Path;
			target.SetAddressWithPrefix(text, a);
			break;
		}
	}
} 
