/*
 * Writes a packet's entries as a record tagged 90: a four-byte header, then a nine-byte slot per
 * entry, or a four-byte header plus encoded characters for each string. WriteRecords must run
 * before WriteTo. When the computed size exceeds 8224, WriteRecords also builds the PacketChunk
 * list that WriteTo emits after the main record, sizing each chunk from the shared totalSize.
 */
using System;
using System.Collections;

internal class PageTableBuilder : PacketBase
{
	/// <summary>
	/// Chunks that hold the bytes past the first 8224-byte payload; this stays null when everything
	/// fits, so WriteTo then writes only the main record.
	/// </summary>
	private ArrayList continuations;

	/// <summary>
	/// Bytes still to be placed; StartContinuation subtracts each closed record's length from it.
	/// </summary>
	private int totalSize;

	internal PageTableBuilder()
	{
		Tag(90);
	}

	/// <summary>
	/// The size is nine bytes for every typeTag from the first entry to the last. Each string
	/// instead takes four bytes plus one byte per character, or two bytes per character when the
	/// text is not Latin-1 compatible, and the four-byte header is added at the end. Example: tags
	/// 3 to 5 with one Latin-1 string "ab" gives 27, then 24, then 28.
	/// </summary>
	internal int CalculateSize(Packet packet, ArrayList values)
	{
		if (!packet.HasPayload())
		{
			return 0;
		}
		int first = ((DynamicValue)values[0]).typeTag;
		int last = ((DynamicValue)values[values.Count - 1]).typeTag;
		int size = last - first + 1;
		size *= 9;
		for (int i = 0; i < values.Count; i++)
		{
			DynamicValue value = (DynamicValue)values[i];
			if (value.Category != MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.String)
			{
				continue;
			}
			size -= 9;
			string text = value.rawValue.ToString();
			if (!SpreadsheetUtilities.IsLatin1Compatible(text))
			{
				size += 4 + text.Length * 2;
			}
			else
			{
				size += 4 + text.Length;
			}
		}
		size += 4;
		return size;
	}

	/// <summary>
	/// Closes the current record at length bytes and resets the caller's offset to zero. Returns a
	/// new chunk sized to the smaller of the bytes left and 8224; the caller must switch its buffer
	/// to that chunk's payload.
	/// </summary>
	private PacketBase StartContinuation(PacketBase record, ref int length)
	{
		record.Size((short)length);
		totalSize -= length;
		length = 0;
		PacketChunk next = new PacketChunk();
		byte[] buffer = ((totalSize < 8224) ? new byte[totalSize] : new byte[8224]);
		next.SetPayload(buffer);
		continuations.Add(next);
		return next;
	}

	internal void WriteRecords(Packet packet)
	{
		ArrayList values = packet.ReadAllEntries();
		totalSize = CalculateSize(packet, values);
		// The oversized path places entries one after another into a full 8224-byte first buffer,
		// then into chunks.
		if (totalSize > 8224)
		{
			byte[] buffer = (data = new byte[8224]);
			PacketBase current = this;
			continuations = new ArrayList();
			// Entries begin after the header: slot count, the low byte of the Int16 field, and the
			// payload length as an unsigned 16-bit value.
			int offset = 4;
			data[0] = (byte)packet.GetSlotCount();
			data[1] = (byte)packet.ReadInt16Field();
			Array.Copy(BitConverter.GetBytes((ushort)packet.GetPayloadLength()), 0, data, 2, 2);
			for (int i = 0; i < values.Count; i++)
			{
				DynamicValue value = (DynamicValue)values[i];
				if (value.Category == MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.String)
				{
					// A string's four-byte header (type 2, character count, flag byte) is never
					// split across records.
					if (offset + 4 > buffer.Length)
					{
						current = StartContinuation(current, ref offset);
						buffer = current.Payload();
					}
					string text = value.rawValue.ToString();
					byte[] bytes = SpreadsheetUtilities.EncodeAsSingleByteChars(text);
					buffer[offset] = 2;
					Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, buffer, offset + 1, 2);
					buffer[offset + 3] = 0;
					if (bytes == null)
					{
						continue;
					}
					// offset now points at the flag byte. remaining counts that byte plus the
					// encoded bytes. singleByte is true when the encoder produced one byte per
					// character.
					offset += 3;
					int position = 0;
					int space = buffer.Length - offset;
					int remaining = bytes.Length - position + 1;
					bool singleByte = bytes.Length == text.Length;
					if (space < remaining)
					{
						// Each pass writes a flag byte and fills the rest of the buffer with
						// character bytes; for single-byte text an odd count is cut to even.
						// totalSize grows by one per pass to hold the flag byte repeated at the
						// start of the next chunk.
						while (space < remaining)
						{
							buffer[offset] = (byte)(singleByte ? 0 : 1);
							offset++;
							space--;
							if (singleByte && space % 2 != 0)
							{
								space--;
							}
							Array.Copy(bytes, position, buffer, offset, space);
							position += space;
							offset += space;
							totalSize++;
							current = StartContinuation(current, ref offset);
							buffer = current.Payload();
							offset = 0;
							space = buffer.Length - offset;
							remaining = bytes.Length - position + 1;
						}
						// The last piece fits, so it gets its own flag byte and the remaining
						// characters.
						buffer[offset] = (byte)(singleByte ? 0 : 1);
						offset++;
						Array.Copy(bytes, position, buffer, offset, remaining - 1);
						offset += remaining - 1;
					}
					else
					{
						if (!singleByte)
						{
							buffer[offset] = 1;
						}
						offset++;
						Array.Copy(bytes, 0, buffer, offset, bytes.Length);
						offset += bytes.Length;
					}
					continue;
				}
				if (offset + 9 > buffer.Length)
				{
					current = StartContinuation(current, ref offset);
					buffer = current.Payload();
				}
				if (value.rawValue == null)
				{
					offset += 9;
					continue;
				}
				switch (value.Category)
				{
				case MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Blank:
					offset += 9;
					break;
				case MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Number:
					buffer[offset] = 1;
					Array.Copy(BitConverter.GetBytes(value.AsDouble), 0, buffer, offset + 1, 8);
					offset += 9;
					break;
				case MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Error:
					buffer[offset] = 16;
					WriteErrorCode(value.Parsed, buffer, offset);
					offset += 9;
					break;
				case MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Boolean:
					buffer[offset] = 4;
					if (value.AsBool)
					{
						buffer[offset + 1] = 1;
					}
					offset += 9;
					break;
				default:
					// Other categories are written only when the raw value is an ErrorValue2;
					// otherwise offset does not move.
					if (value.rawValue is ErrorValue2)
					{
						buffer[offset] = 16;
						WriteErrorCode((ErrorValue2)value.rawValue, buffer, offset);
						offset += 9;
					}
					break;
				}
			}
			return;
		}
		Size((short)totalSize);
		data = new byte[totalSize];
		int cursor = 4;
		data[0] = (byte)packet.GetSlotCount();
		data[1] = (byte)packet.ReadInt16Field();
		// Starting one below data[1] means an entry whose typeTag equals data[1] needs no gap.
		// Each missing tag adds nine zero bytes; for example, previous 2 and next 5 skips 18
		// bytes.
		int previousColumn = data[1] - 1;
		Array.Copy(BitConverter.GetBytes((ushort)packet.GetPayloadLength()), 0, data, 2, 2);
		for (int j = 0; j < values.Count; j++)
		{
			DynamicValue item = (DynamicValue)values[j];
			if (previousColumn + 1 != item.typeTag)
			{
				cursor += (item.typeTag - previousColumn - 1) * 9;
			}
			previousColumn = item.typeTag;
			if (item.rawValue == null)
			{
				cursor += 9;
				continue;
			}
			switch (item.Category)
			{
			case MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Blank:
				cursor += 9;
				break;
			case MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Number:
				data[cursor] = 1;
				Array.Copy(BitConverter.GetBytes(item.AsDouble), 0, data, cursor + 1, 8);
				cursor += 9;
				break;
			case MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Error:
				data[cursor] = 16;
				WriteErrorCode(item.Parsed, data, cursor);
				cursor += 9;
				break;
			case MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.Boolean:
				data[cursor] = 4;
				if (item.AsBool)
				{
					data[cursor + 1] = 1;
				}
				cursor += 9;
				break;
			case MellaRio.Core.Spreadsheet.XlsWorksheet.TRangeValueType.String:
			default:
			{
				string itemText = item.rawValue.ToString();
				bool isToken = false;
				// Text that parses as a real error token is stored as an error slot instead of a
				// string.
				ErrorValue2 code = CodeConverter.ParseToken(itemText, out isToken);
				if (isToken && code != ErrorValue2.None)
				{
					data[cursor] = 16;
					WriteErrorCode(code, data, cursor);
					cursor += 9;
					break;
				}
				data[cursor] = 2;
				byte[] itemBytes = SpreadsheetUtilities.EncodeAsSingleByteChars(itemText);
				if (itemBytes != null)
				{
					Array.Copy(BitConverter.GetBytes((ushort)itemText.Length), 0, data, cursor + 1, 2);
					// Flag 1 marks text whose encoding is longer than its character count.
					if (itemBytes.Length != itemText.Length)
					{
						data[cursor + 3] = 1;
					}
					else
					{
						data[cursor + 3] = 0;
					}
					Array.Copy(itemBytes, 0, data, cursor + 4, itemBytes.Length);
					cursor += 4 + itemBytes.Length;
				}
				else
				{
					// With no encoding, the header keeps a zero length and no characters follow.
					data[cursor + 3] = 0;
					cursor += 4;
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Stores the code for each named error at offset+1; any other value, including None, leaves
	/// that byte as it was.
	/// </summary>
	private void WriteErrorCode(ErrorValue2 error, byte[] buffer, int offset)
	{
		switch (error)
		{
		case ErrorValue2.Null:
			buffer[offset + 1] = 0;
			break;
		case ErrorValue2.DivisionByZero:
			buffer[offset + 1] = 7;
			break;
		case ErrorValue2.Value:
			buffer[offset + 1] = 15;
			break;
		case ErrorValue2.Reference:
			buffer[offset + 1] = 23;
			break;
		case ErrorValue2.Name:
			buffer[offset + 1] = 29;
			break;
		case ErrorValue2.Number:
			buffer[offset + 1] = 36;
			break;
		case ErrorValue2.NotAvailable:
			buffer[offset + 1] = 42;
			break;
		}
	}

	/// <summary>
	/// Order matters: the tag, size and payload come first, then each chunk in the order it was
	/// created.
	/// </summary>
	internal override void WriteTo(BinaryStreamWriter writer)
	{
		writer.Write(Tag());
		writer.Write(Size());
		writer.Write(data);
		if (continuations == null)
		{
			return;
		}
		for (int i = 0; i < continuations.Count; i++)
		{
			PacketChunk record = (PacketChunk)continuations[i];
			record.WriteTo(writer);
		}
	}
}
