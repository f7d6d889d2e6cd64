 /*
  * Builds binary records that share one framing: the byte pair 100, 8, a 2-byte length, the pair
  * 100, 8 again, two zero bytes, then a kind byte, a subkind byte and a body that depends on both.
  * MeasureRecord predicts a record's byte count, each Write*Record helper allocates an array of
  * that size, WriteRecord fills it, and the whole array goes to the BinaryStreamWriter.
  * WriteCellRecord routes a kind/subkind pair to its helper. WriteCellHeaders and WriteFlagRecords
  * emit fixed sequences of records for a range scanner or a pivot cache.
  */
 using System;
 using System.Data;
 using System.Text;
 
 internal class PacketWriter2
 {
 	/// <summary>
 	/// Wraps data in the same 8-byte header as WriteRecord, leaving bytes 6 and 7 zero. The length
 	/// counts everything after the first four bytes: a 10-byte payload gives an 18-byte array with
 	/// length 14. BitConverter writes it in the machine's byte order.
 	/// </summary>
 	internal static void WriteRawPacket(BinaryStreamWriter writer, byte[] data)
 	{
 		byte[] array = new byte[data.Length + 8];
 		array[0] = 100;
 		array[4] = 100;
 		array[1] = 8;
 		array[5] = 8;
 		Array.Copy(BitConverter.GetBytes((ushort)(data.Length + 4)), 0, array, 2, 2);
 		Array.Copy(data, 0, array, 8, data.Length);
 		writer.Write(array);
 	}
 	
 	/// <summary>
 	/// Writes one record at offset and returns its byte count. The buffer must already be large
 	/// enough. Bytes skipped with offset += are never written, so they stay zero only in a freshly
 	/// allocated buffer like the ones the helpers pass.
 	/// </summary>
 	internal static int WriteRecord(byte[] buffer, int offset, byte kind, byte subKind, object value, double number)
 	{
 		int start = offset;
 		buffer[offset++] = 100;
 		buffer[offset++] = 8;
 		// Placeholder for the length, filled in once the body size is known.
 		offset += 2;
 		buffer[offset++] = 100;
 		buffer[offset++] = 8;
 		buffer[offset++] = 0;
 		buffer[offset++] = 0;
 		buffer[offset++] = kind;
 		buffer[offset++] = subKind;
 		switch (kind)
 		{
 		case 0:
 			switch (subKind)
 			{
 			case 0:
 				if (value is string)
 				{
 					string text = (string)value;
 					// The string's length is written as a short, then four zero bytes, then the
 					// length again, then the text through StringCodec, which returns how many
 					// bytes it used.
 					Array.Copy(BitConverter.GetBytes((short)text.Length), 0, buffer, offset, 2);
 					Array.Copy(BitConverter.GetBytes(0), 0, buffer, offset + 2, 4);
 					offset += 6;
 					Array.Copy(BitConverter.GetBytes((short)text.Length), 0, buffer, offset, 2);
 					offset += 2;
 					offset += StringCodec.WritePrefixedString(buffer, offset, text);
 				}
 				break;
 			case 2:
 				if (value is CellRangeScanner)
 				{
 					CellRangeScanner scanner = (CellRangeScanner)value;
 					int border = 0;
 					if (!scanner.IsBordered())
 					{
 						border = 1;
 					}
 					buffer[offset++] = 4;
 					// The flag byte is 65 for a bordered range and 69 for one without a border,
 					// because the extra 1 is shifted into bit 2.
 					buffer[offset++] = (byte)(65 + (border << 2));
 					buffer[offset++] = 64;
 					offset += 3;
 				}
 				break;
 			case 25:
 				buffer[offset++] = 159;
 				buffer[offset++] = 0;
 				buffer[offset++] = 64;
 				offset += 3;
 				break;
 			case 30:
 				// Six untouched bytes come first, then the byte 50, one more skipped byte, a
 				// 2-byte character count and the UTF-16 text.
 				offset += 6;
 				buffer[offset++] = 50;
 				offset++;
 				// A null text leaves its count as two unwritten bytes.
 				if (value == null)
 				{
 					offset += 2;
 				}
 				else
 				{
 					string text2 = (string)value;
 					Array.Copy(BitConverter.GetBytes((short)text2.Length), 0, buffer, offset, 2);
 					offset += 2;
 					byte[] bytes = Encoding.Unicode.GetBytes(text2);
 					Array.Copy(bytes, 0, buffer, offset, bytes.Length);
 					offset += bytes.Length;
 				}
 				break;
 			default:
 				offset += 6;
 				break;
 			}
 			break;
 		case 3:
 			switch (subKind)
 			{
 			case 0:
 				// The int fills only the first four of the six body bytes.
 				Array.Copy(BitConverter.GetBytes((int)value), 0, buffer, offset, 4);
 				offset += 6;
 				break;
 			case 52:
 				buffer[offset] = 1;
 				offset += 6;
 				break;
 			case byte.MaxValue:
 				buffer[offset] = 0;
 				offset += 6;
 				break;
 			}
 			break;
 		case 23:
 			if (subKind == 25 && value is PivotField2)
 			{
 				PivotField2 field = (PivotField2)value;
 				int custom = 0;
 				if (!field.GetIsCustom())
 				{
 					custom = 1;
 				}
 				int frozen = 0;
 				if (field.GetIsFrozen())
 				{
 					frozen = 1;
 				}
 				// A non-custom field sets bit 5 and a frozen field sets bit 3. A non-custom frozen
 				// field gives 40, and a custom field that is not frozen gives 0.
 				buffer[offset++] = (byte)((frozen << 3) + (custom << 5));
 				offset += 5;
 			}
 			break;
 		}
 		// The stored length leaves out the first four bytes. A kind 0, subkind 25 record is 16
 		// bytes long, so its length field holds 12.
 		Array.Copy(BitConverter.GetBytes((short)(offset - start - 4)), 0, buffer, start + 2, 2);
 		return offset - start;
 	}
 	
 	/// <summary>
 	/// Writes three kind-3 records back to back and returns the total number of bytes they take.
 	/// </summary>
 	internal static int WriteNumericRecords(byte[] buffer, int offset, int value, double number)
 	{
 		int start = offset;
 		offset += WriteRecord(buffer, offset, 3, 0, value, 0.0);
 		offset += WriteRecord(buffer, offset, 3, 2, 0, number);
 		offset += WriteRecord(buffer, offset, 3, byte.MaxValue, 0, 0.0);
 		return offset - start;
 	}
 	
 	internal static int GetDefaultSize()
 	{
 		int size = 0;
 		size += MeasureRecord(3, 0, 0);
 		size += MeasureRecord(3, 2, 0);
 		return size + MeasureRecord(3, byte.MaxValue, 0);
 	}
 	
 	/// <summary>
 	/// Sums the three kind-0 records that make up a string entry. The last two are 16 bytes each,
 	/// whatever the text is.
 	/// </summary>
 	internal static int GetStringSize(string text)
 	{
 		int size = 0;
 		size += MeasureRecord(0, 0, text);
 		size += MeasureRecord(0, 2, 0);
 		return size + MeasureRecord(0, byte.MaxValue, 0);
 	}
 	
 	/// <summary>
 	/// Every record starts at 10 header bytes. For a kind 0, subkind 30 record holding "abc", the
 	/// size is 10 + 10 + 2 * 3 = 26, which matches what WriteRecord writes.
 	/// </summary>
 	internal static int MeasureRecord(byte kind, byte subKind, object value)
 	{
 		int size = 10;
 		switch (kind)
 		{
 		case 0:
 			switch (subKind)
 			{
 			case 0:
 				size += 8 + SpreadsheetUtilities.GetUnicodeStringSize((string)value);
 				break;
 			case 2:
 			case 25:
 			case byte.MaxValue:
 				size += 6;
 				break;
 			case 30:
 				if (value != null)
 				{
 					size += 10 + 2 * ((string)value).Length;
 				}
 				else
 				{
 					size += 10;
 				}
 				break;
 			}
 			break;
 		case 3:
 			size += 6;
 			if (subKind == 2)
 			{
 				size += 16;
 			}
 			break;
 		case 23:
 			if (subKind == 25)
 			{
 				size += 6;
 			}
 			break;
 		}
 		return size;
 	}
 	
 	internal static void WriteCellHeaders(BinaryStreamWriter writer, CellRangeScanner scanner)
 	{
 		WriteCellRecord(writer, 0, 0, scanner, null, null);
 		WriteCellRecord(writer, 0, 2, scanner, null, null);
 		WriteCellRecord(writer, 0, 25, scanner, null, null);
 		WriteCellRecord(writer, 0, 30, scanner, null, null);
 		WriteCellRecord(writer, 0, byte.MaxValue, scanner, null, null);
 	}
 	
 	internal static void WriteFlagRecords(BinaryStreamWriter writer, PivotCache2 cache)
 	{
 		WriteCellRecord(writer, 3, 0, null, cache, null);
 		WriteCellRecord(writer, 3, 52, null, cache, null);
 		WriteCellRecord(writer, 3, byte.MaxValue, null, cache, null);
 	}
 	
 	/// <summary>
 	/// Only the argument the chosen pair reads must be set. Kind 0 with subkind 0, 2 or 30 uses
 	/// scanner, kind 3 with subkind 0 uses cache, and kind 23 with subkind 25 uses field. A pair
 	/// with no matching case writes nothing.
 	/// </summary>
 	internal static void WriteCellRecord(BinaryStreamWriter writer, int kind, int subKind, CellRangeScanner scanner, PivotCache2 cache, PivotField2 field)
 	{
 		switch (kind)
 		{
 		case 0:
 			switch (subKind)
 			{
 			case 0:
 				WriteStringRecord(writer, scanner.GetOptionText());
 				break;
 			case 2:
 				WriteValueRecord(writer, scanner);
 				break;
 			case 25:
 				WriteEndRecord(writer);
 				break;
 			case 30:
 				WriteTextRecord(writer, scanner.Text);
 				break;
 			case 255:
 				WriteDefaultRecord(writer);
 				break;
 			}
 			break;
 		case 3:
 			switch (subKind)
 			{
 			case 0:
 				WriteIntRecord(writer, cache.SourceId);
 				break;
 			case 52:
 				WriteBlankRecord(writer);
 				break;
 			case 255:
 				WriteZeroRecord(writer);
 				break;
 			}
 			break;
 		case 23:
 			if (subKind == 25)
 			{
 				WriteStyleRecord(writer, field);
 			}
 			break;
 		}
 	}
 	
 	internal static void WriteStyleRecord(BinaryStreamWriter writer, PivotField2 field)
 	{
 		// Every helper follows the same pattern: size the array with MeasureRecord, fill it with
 		// WriteRecord using the same kind and subkind, then write the whole array.
 		byte[] array = new byte[MeasureRecord(23, 25, null)];
 		int offset = 0;
 		offset += WriteRecord(array, offset, 23, 25, field, 0.0);
 		writer.Write(array);
 	}
 	
 	internal static void WriteStringRecord(BinaryStreamWriter writer, string text)
 	{
 		byte[] array = new byte[MeasureRecord(0, 0, text)];
 		int offset = 0;
 		offset += WriteRecord(array, offset, 0, 0, text, 0.0);
 		writer.Write(array);
 	}
 	
 	internal static void WriteIntRecord(BinaryStreamWriter writer, int value)
 	{
 		byte[] array = new byte[MeasureRecord(3, 0, value)];
 		int offset = 0;
 		offset += WriteRecord(array, offset, 3, 0, value, 0.0);
 		writer.Write(array);
 	}
 	
 	internal static void WriteBlankRecord(BinaryStreamWriter writer)
 	{
 		byte[] array = new byte[MeasureRecord(3, 52, null)];
 		int offset = 0;
 		offset += WriteRecord(array, offset, 3, 52, null, 0.0);
 		writer.Write(array);
 	}
 	
 	internal static void WriteTextRecord(BinaryStreamWriter writer, string text)
 	{
 		byte[] array = new byte[MeasureRecord(0, 30, text)];
 		int offset = 0;
 		offset += WriteRecord(array, offset, 0, 30, text, 0.0);
 		writer.Write(array);
 	}
 	
 	internal static void WriteValueRecord(BinaryStreamWriter writer, CellRangeScanner scanner)
 	{
 		byte[] array = new byte[MeasureRecord(0, 2, null)];
 		int offset = 0;
 		offset += WriteRecord(array, offset, 0, 2, scanner, 0.0);
 		writer.Write(array);
 	}
 	
 	internal static void WriteEndRecord(BinaryStreamWriter writer)
 	{
 		byte[] array = new byte[MeasureRecord(0, 25, null)];
 		int offset = 0;
 		offset += WriteRecord(array, offset, 0, 25, null, 0.0);
 		writer.Write(array);
 	}
 	
 	internal static void WriteDefaultRecord(BinaryStreamWriter writer)
 	{
 		byte[] array = new byte[MeasureRecord(0, byte.MaxValue, null)];
 		int offset = 0;
 		offset += WriteRecord(array, offset, 0, byte.MaxValue, null, 0.0);
 		writer.Write(array);
 	}
 	
 	internal static void WriteZeroRecord(BinaryStreamWriter writer)
 	{
 		byte[] array = new byte[MeasureRecord(3, byte.MaxValue, null)];
 		int offset = 0;
 		offset += WriteRecord(array, offset, 3, byte.MaxValue, null, 0.0);
 		writer.Write(array);
 	}
 }
