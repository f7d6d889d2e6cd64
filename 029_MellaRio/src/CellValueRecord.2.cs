/*
 * Builds the body of a record tagged 430 that describes a reference in one of four layouts: a
 * two-byte count, a fixed four-byte form, a single string, or a URL followed by a table of sheet
 * names. WriteValue picks the layout from the reference kind, and each Write method sets Size and
 * fills data. Sheet names that would push the body past 8224 bytes are packed into PacketChunk
 * objects kept in chunks. WriteTo then emits the header, the body and each chunk in order, so one
 * Write method must run before WriteTo.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellValueRecord : PacketBase
{
	/// <summary>
	/// Continuation payloads; created only by WriteStringTable when names overflow, otherwise left
	/// null and skipped by WriteTo.
	/// </summary>
	private ArrayList chunks;

	internal CellValueRecord()
	{
		Tag(430);
	}

	/// <summary>
	/// Kinds not listed fall to default and leave Size and data as they were; for Internal, count
	/// is truncated to 16 bits.
	/// </summary>
	internal void WriteValue(ExternalReference2 reference, int count)
	{
		switch (reference.Kind())
		{
			default:
				break;
			case CellValueKind3.Internal:
				WriteIndex((ushort)count);
				return;
			case CellValueKind3.AddIn:
				WriteEmpty();
				return;
			case CellValueKind3.Dde:
			case CellValueKind3.Ole:
				WriteString(reference.Address());
				return;
			case CellValueKind3.External:
				WriteStringTable(reference.Address(), reference.SheetNames());
				return;
		}
	}

	/// <summary>
	/// The count takes bytes 0–1 in the platform's byte order, followed by two fixed bytes.
	/// </summary>
	internal void WriteIndex(ushort count)
	{
		Size(4);
		data = new byte[4];
		data[0] = BitConverter.GetBytes(count)[0];
		data[1] = BitConverter.GetBytes(count)[1];
		data[2] = 1;
		data[3] = 4;
	}

	internal void WriteEmpty()
	{
		Size(4);
		data = new byte[4];
		data[0] = 1;
		data[2] = 1;
		data[3] = 58;
	}

	/// <summary>
	/// Layout: bytes 0–1 stay zero, 2–3 hold the character count, and byte 4 is 0 when the encoding
	/// gave one byte per character, else 1. The text starts at byte 5; for example "abc" encoded as
	/// 3 bytes gives Size 8 and flag 0.
	/// </summary>
	internal void WriteString(string text)
	{
		byte[] bytes = SpreadsheetUtilities.EncodeAsSingleByteChars(text);
		Size((short)(5 + bytes.Length));
		data = new byte[Size()];
		Array.Copy(BitConverter.GetBytes(text.Length), 0, data, 2, 2);
		data[4] = text.Length == bytes.Length ? (byte)0 : (byte)1;
		Array.Copy(bytes, 0, data, 5, bytes.Length);
	}

	/// <summary>
	/// Each sheet entry is a two-byte character count, a flag byte and the encoded bytes, so it
	/// takes 3 plus the byte length. Size grows entry by entry until the next entry would pass
	/// 8224. That entry's index becomes overflowIndex, and it and every later entry stay out of the
	/// body even if a later one would fit. Example: a 10-byte URL gives 15, and a 5-byte name adds
	/// 8 for 23.
	/// </summary>
	internal void WriteStringTable(string url, string[] sheetNames)
	{
		byte[] urlBytes = SpreadsheetUtilities.EncodeAsSingleByteChars(url);
		Size((short)(5 + urlBytes.Length));
		byte[][] nameBytes = new byte[sheetNames.Length][];
		int overflowIndex = -1;
		for (int index = 0; index < sheetNames.Length; index++)
		{
			nameBytes[index] = SpreadsheetUtilities.EncodeAsSingleByteChars(sheetNames[index]);
			if (overflowIndex == -1)
			{
				// A null encoding still takes a 3-byte entry with no text.
				int entrySize = 3 + (nameBytes[index] == null ? 0 : nameBytes[index].Length);
				if (Size() + entrySize <= 8224)
				{
					Size((short)(Size() + (short)entrySize));
				}
				else
				{
					overflowIndex = index;
				}
			}
		}

		data = new byte[Size()];
		// Body header: sheet count, URL character count, URL flag, then the URL bytes from byte 5.
		Array.Copy(BitConverter.GetBytes((ushort)sheetNames.Length), 0, data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)url.Length), 0, data, 2, 2);
		data[4] = url.Length == urlBytes.Length ? (byte)0 : (byte)1;
		Array.Copy(urlBytes, 0, data, 5, urlBytes.Length);
		int offset = 5 + urlBytes.Length;
		int inlineCount = overflowIndex == -1 ? sheetNames.Length : overflowIndex;
		for (int index = 0; index < inlineCount; index++)
		{
			Array.Copy(BitConverter.GetBytes((ushort)sheetNames[index].Length), 0, data, offset, 2);
			if (nameBytes[index] != null)
			{
				data[offset + 2] = sheetNames[index].Length == nameBytes[index].Length ? (byte)0 : (byte)1;
				Array.Copy(nameBytes[index], 0, data, offset + 3, nameBytes[index].Length);
				offset += 3 + nameBytes[index].Length;
			}
			else
			{
				data[offset + 2] = 0;
				offset += 3;
			}
		}

		if (overflowIndex == -1)
			return;

		// Overflow entries are grouped greedily. When adding the next entry would exceed 8224, the
		// entries from start up to it are flushed as one chunk and the count restarts. Example:
		// entries of 5000 and 4000 bytes give two chunks.
		int chunkSize = 0;
		chunks = new ArrayList();
		int start = overflowIndex;
		for (int index = overflowIndex; index < sheetNames.Length; index++)
		{
			int entrySize = 3 + (nameBytes[index] == null ? 0 : nameBytes[index].Length);
			if (chunkSize + entrySize > 8224)
			{
				byte[] chunkData = new byte[chunkSize];
				offset = 0;
				for (; start < index; start++)
				{
					Array.Copy(BitConverter.GetBytes((ushort)sheetNames[start].Length), 0, chunkData, offset, 2);
					if (nameBytes[start] != null)
					{
						chunkData[offset + 2] = sheetNames[start].Length == nameBytes[start].Length ? (byte)0 : (byte)1;
						Array.Copy(nameBytes[start], 0, chunkData, offset + 3, nameBytes[start].Length);
						offset += 3 + nameBytes[start].Length;
					}
					else
					{
						chunkData[offset + 2] = 0;
						offset += 3;
					}
				}
				PacketChunk chunk = new PacketChunk();
				chunk.SetPayload(chunkData);
				chunks.Add(chunk);
				chunkSize = 0;
			}
			chunkSize += entrySize;
		}

		if (chunkSize == 0)
			return;

		// The entries still counted in chunkSize after the loop form the last chunk.
		offset = 0;
		byte[] tailData = new byte[chunkSize];
		for (; start < sheetNames.Length; start++)
		{
			Array.Copy(BitConverter.GetBytes((ushort)sheetNames[start].Length), 0, tailData, offset, 2);
			if (sheetNames[start] != null)
			{
				tailData[offset + 2] = sheetNames[start].Length == nameBytes[start].Length ? (byte)0 : (byte)1;
				Array.Copy(nameBytes[start], 0, tailData, offset + 3, nameBytes[start].Length);
				offset += 3 + nameBytes[start].Length;
			}
			else
			{
				tailData[offset + 2] = 0;
				offset += 3;
			}
		}
		PacketChunk tail = new PacketChunk();
		tail.SetPayload(tailData);
		chunks.Add(tail);
	}

	/// <summary>
	/// Upper-cases the path and writes one of three layouts: a name with no backslash, a drive
	/// path, or a relative path. Bytes 2–3 hold the stored name length plus 2, and each layout ends
	/// with byte 6 and six suffix bytes.
	/// </summary>
	internal void WriteFilePath(string path)
	{
		string upper = path.ToUpper();
		string[] parts = upper.Split(new char[] { '\\' });
		if (parts.Length == 1)
		{
			// 7 lead bytes, the name, then 9 trailing bytes. Example: "BOOK.XLS" gives Size 24,
			// byte 15 set to 6 and the suffix in bytes 18–23.
			Size((short)(7 + parts[0].Length + 9));
			data = new byte[Size()];
			ushort length = (ushort)(2 + parts[0].Length);
			Array.Copy(BitConverter.GetBytes(length), 0, data, 2, 2);
			Array.Copy(Encoding.ASCII.GetBytes(parts[0]), 0, data, 7, parts[0].Length);
			data[7 + upper.Length] = 6;
			// Exactly six bytes are copied, so this string must hold at least six ASCII
			// characters.
			string suffix = RecordTableEnumerator.b("", 4);
			Array.Copy(Encoding.ASCII.GetBytes(suffix), 0, data, parts[0].Length + 10, 6);
			data[6] = 8;
		}
		else if (upper[1] == ':')
		{
			// Backslashes become byte 3, and the colon and the first separator are dropped.
			// Example: "C:\A\B" becomes "CA", byte 3, "B", 4 characters, giving Size 20 and the 6
			// at byte 11.
			upper = upper.Replace('\\', '\u0003');
			upper = upper[0] + upper.Substring(3);
			Size((short)(upper.Length + 16));
			data = new byte[Size()];
			data[6] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)(upper.Length + 2)), 0, data, 2, 2);
			Array.Copy(Encoding.ASCII.GetBytes(upper), 0, data, 7, upper.Length);
			int suffixOffset = data.Length - 9;
			data[suffixOffset] = 6;
			string suffix = RecordTableEnumerator.b("", 4);
			Array.Copy(Encoding.ASCII.GetBytes(suffix), 0, data, suffixOffset + 3, 6);
		}
		else
		{
			// Each backslash becomes one byte 3, so the parts fill exactly upper.Length bytes from
			// byte 7, and the 6 lands at 7 + upper.Length.
			Size((short)(upper.Length + 16));
			data = new byte[Size()];
			ushort length = (ushort)(2 + upper.Length);
			Array.Copy(BitConverter.GetBytes(length), 0, data, 2, 2);
			int offset = 7;
			for (int index = 0; index < parts.Length; index++)
			{
				Array.Copy(Encoding.ASCII.GetBytes(parts[index]), 0, data, offset, parts[index].Length);
				offset += parts[index].Length;
				if (index < parts.Length - 1)
				{
					data[offset] = 3;
					offset++;
				}
			}
			data[6] = 8;
			data[offset] = 6;
			string suffix = RecordTableEnumerator.b("", 4);
			Array.Copy(Encoding.ASCII.GetBytes(suffix), 0, data, offset + 3, 6);
		}
		// Bytes 0 and 5 are set to 1 in every layout.
		data[0] = 1;
		data[5] = 1;
	}

	/// <summary>
	/// Writes a 4-byte header of two bytes of Tag() and two of Size(), then data. Any chunks follow
	/// as their own writes, in the order they were built.
	/// </summary>
	internal void WriteTo(BinaryStreamWriter writer)
	{
		byte[] buffer = new byte[data.Length + 4];
		Array.Copy(BitConverter.GetBytes(Tag()), 0, buffer, 0, 2);
		Array.Copy(BitConverter.GetBytes(Size()), 0, buffer, 2, 2);
		Array.Copy(data, 0, buffer, 4, data.Length);
		writer.Write(buffer);
		if (chunks == null || chunks.Count == 0)
			return;
		for (int index = 0; index < chunks.Count; index++)
		{
			PacketChunk chunk = (PacketChunk)chunks[index];
			chunk.WriteTo(writer);
		}
	}
}
