/*
 * Serializes one row of cell values into a tag-90 record. ComputeSize predicts the payload length,
 * and WriteRows then uses it in one of two ways: if it fits within MaxChunkSize, it fills one
 * exact-size data array; otherwise it fills a full-size first buffer and continues in PacketChunk
 * records made by NextChunk. The remaining field carries the bytes still to be placed across
 * NextChunk calls. WriteTo emits the header and data, then any chunks.
 */
using System;
using System.Collections;

internal class ChunkedPacket : PacketBase
{
	/// <summary>
	/// Largest payload one record holds; longer rows continue in PacketChunk records.
	/// </summary>
	private const int MaxChunkSize = 8224;

	private ArrayList chunks;

	private int remaining;

	internal ChunkedPacket()
	{
		Tag((short)90);
	}

	/// <summary>
	/// Returns 0 when entry.rtn() is false; otherwise reads the first and last pdz, so values must
	/// be non-empty and ordered by pdz. Each column in that span counts 9 bytes. A string replaces
	/// its 9 with 4 plus one or two bytes per character, depending on TextHelper.ayjx. Four header
	/// bytes are then added. Example: pdz 3 to 5 with one string "ab" for which ayjx is true gives
	/// 27 - 9 + 6 + 4 = 28.
	/// </summary>
	internal int ComputeSize(CellEntry2 entry, ArrayList values)
	{
		if (!entry.rtn())
		{
			return 0;
		}
		int first = ((NumericValue)values[0]).pdz;
		int last = ((NumericValue)values[values.Count - 1]).pdz;
		int size = last - first + 1;
		size *= 9;
		for (int i = 0; i < values.Count; i++)
		{
			NumericValue value = (NumericValue)values[i];
			if (value.pec() != FieldKind.String)
			{
				continue;
			}
			size -= 9;
			string text = value.pea.ToString();
			if (!TextHelper.ayjx(text))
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
	/// Closes the current record at length bytes and subtracts them from remaining. It resets the
	/// caller's position to 0 and returns a new chunk sized to whichever is smaller, MaxChunkSize
	/// or what remains.
	/// </summary>
	private PacketBase NextChunk(PacketBase record, ref int length)
	{
		record.Size((short)length);
		remaining -= length;
		length = 0;
		PacketChunk chunk = new PacketChunk();
		byte[] buffer;
		if (remaining >= MaxChunkSize)
		{
			buffer = new byte[MaxChunkSize];
		}
		else
		{
			buffer = new byte[remaining];
		}
		chunk.SetPayload(buffer);
		chunks.Add(chunk);
		return chunk;
	}

	internal void WriteRows(CellEntry2 entry)
	{
		ArrayList values = entry.rtp();
		remaining = ComputeSize(entry, values);
		if (remaining <= MaxChunkSize)
		{
			Size((short)remaining);
			data = new byte[remaining];
			int offset = 4;
			data[0] = (byte)entry.rtl();
			data[1] = (byte)entry.rto();
			// Starting one below column rto means the first value needs no skip; each missing pdz
			// between values leaves 9 zero bytes.
			int previous = data[1] - 1;
			Array.Copy(BitConverter.GetBytes((ushort)entry.rtk()), 0, data, 2, 2);
			for (int i = 0; i < values.Count; i++)
			{
				NumericValue value = (NumericValue)values[i];
				if (previous + 1 != value.pdz)
				{
					offset += (value.pdz - previous - 1) * 9;
				}
				previous = value.pdz;
				if (value.pea == null)
				{
					offset += 9;
					continue;
				}
				switch (value.pec())
				{
				case FieldKind.Empty:
					offset += 9;
					break;
				case FieldKind.Number:
					data[offset] = 1;
					Array.Copy(BitConverter.GetBytes(value.ped()), 0, data, offset + 1, 8);
					offset += 9;
					break;
				case FieldKind.Error:
					data[offset] = 16;
					WriteError(value.pee(), data, offset);
					offset += 9;
					break;
				case FieldKind.Boolean:
					data[offset] = 4;
					if (value.peg())
					{
						data[offset + 1] = 1;
					}
					offset += 9;
					break;
				default:
				{
					string text = value.pea.ToString();
					bool isError;
					ErrorValue2 error = ErrorConverter.vyk(text, out isError);
					if (isError && error != ErrorValue2.None)
					{
						data[offset] = 16;
						WriteError(error, data, offset);
						offset += 9;
						break;
					}
					data[offset] = 2;
					byte[] bytes = TextHelper.ayjo(text);
					if (bytes == null)
					{
						data[offset + 3] = 0;
						offset += 4;
						break;
					}
					// String cell layout: type 2, character count, a flag byte set to 1 when the
					// encoded byte count differs from the character count, then the bytes.
					Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, offset + 1, 2);
					data[offset + 3] = (byte)((bytes.Length != text.Length) ? 1 : 0);
					Array.Copy(bytes, 0, data, offset + 4, bytes.Length);
					offset += 4 + bytes.Length;
					break;
				}
				}
			}
			return;
		}

		byte[] buffer = new byte[MaxChunkSize];
		data = buffer;
		PacketBase current = this;
		chunks = new ArrayList();
		int position = 4;
		data[0] = (byte)entry.rtl();
		data[1] = (byte)entry.rto();
		Array.Copy(BitConverter.GetBytes((ushort)entry.rtk()), 0, data, 2, 2);
		for (int i = 0; i < values.Count; i++)
		{
			NumericValue value = (NumericValue)values[i];
			if (value.pec() == FieldKind.String)
			{
				// The 4-byte string header is never split; if it doesn't fit, writing moves to a
				// new chunk.
				if (position + 4 > buffer.Length)
				{
					current = NextChunk(current, ref position);
					buffer = current.Payload();
				}
				string text = value.pea.ToString();
				byte[] bytes = TextHelper.ayjo(text);
				buffer[position] = 2;
				Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, buffer, position + 1, 2);
				buffer[position + 3] = 0;
				if (bytes == null)
				{
					continue;
				}
				// position now points at the flag byte, and left counts the bytes still to copy
				// plus that flag; if all of it fits, the flag is 1 when byte and character counts
				// match.
				position += 3;
				int copied = 0;
				int space = buffer.Length - position;
				int left = bytes.Length - copied + 1;
				bool compressed = bytes.Length == text.Length;
				if (space >= left)
				{
					if (compressed)
					{
						buffer[position] = 1;
					}
					position++;
					Array.Copy(bytes, 0, buffer, position, bytes.Length);
					position += bytes.Length;
					continue;
				}
				// Each pass writes a flag byte, fills the rest of the buffer and opens a new
				// chunk. remaining grows by one per pass to cover that extra flag byte. With equal
				// counts, an odd space is cut by one. Example: space 10, 19 bytes left, equal
				// counts gives flag, space 8, 8 bytes copied, 11 left.
				while (space < left)
				{
					buffer[position] = (byte)(compressed ? 0 : 1);
					position++;
					space--;
					if (compressed && space % 2 != 0)
					{
						space--;
					}
					Array.Copy(bytes, copied, buffer, position, space);
					copied += space;
					position += space;
					remaining++;
					current = NextChunk(current, ref position);
					buffer = current.Payload();
					space = buffer.Length - position;
					left = bytes.Length - copied + 1;
				}
				buffer[position] = (byte)(compressed ? 0 : 1);
				position++;
				Array.Copy(bytes, copied, buffer, position, left - 1);
				copied += left - 1;
				position += left - 1;
			}
			else if (position + 9 > buffer.Length)
			{
				// A 9-byte cell that won't fit starts a new chunk, so such cells are never split.
				current = NextChunk(current, ref position);
				buffer = current.Payload();
			}
			// Strings also reach this switch; its default branch writes only when pea is an
			// ErrorValue2.
			if (value.pea == null)
			{
				position += 9;
				continue;
			}
			switch (value.pec())
			{
			case FieldKind.Empty:
				position += 9;
				break;
			case FieldKind.Number:
				buffer[position] = 1;
				Array.Copy(BitConverter.GetBytes(value.ped()), 0, buffer, position + 1, 8);
				position += 9;
				break;
			case FieldKind.Error:
				buffer[position] = 16;
				WriteError(value.pee(), buffer, position);
				position += 9;
				break;
			case FieldKind.Boolean:
				buffer[position] = 4;
				if (value.peg())
				{
					buffer[position + 1] = 1;
				}
				position += 9;
				break;
			default:
				if (value.pea is ErrorValue2)
				{
					buffer[position] = 16;
					WriteError((ErrorValue2)value.pea, buffer, position);
					position += 9;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Sets the code byte after the type byte; unlisted error values leave it unchanged.
	/// </summary>
	private void WriteError(ErrorValue2 error, byte[] buffer, int offset)
	{
		switch (error)
		{
		case ErrorValue2.DivideByZero:
			buffer[offset + 1] = 7;
			break;
		case ErrorValue2.NotAvailable:
			buffer[offset + 1] = 42;
			break;
		case ErrorValue2.Name:
			buffer[offset + 1] = 29;
			break;
		case ErrorValue2.Null:
			buffer[offset + 1] = 0;
			break;
		case ErrorValue2.Number:
			buffer[offset + 1] = 36;
			break;
		case ErrorValue2.Reference:
			buffer[offset + 1] = 23;
			break;
		case ErrorValue2.Value:
			buffer[offset + 1] = 15;
			break;
		}
	}

	/// <summary>
	/// Writes this record, then each chunk in the order NextChunk added them.
	/// </summary>
	internal override void WriteTo(BinaryStreamWriter writer)
	{
		writer.Write(Tag());
		writer.Write(Size());
		writer.Write(data);
		if (chunks == null)
		{
			return;
		}
		for (int i = 0; i < chunks.Count; i++)
		{
			PacketChunk chunk = (PacketChunk)chunks[i];
			chunk.WriteTo(writer);
		}
	}
}
