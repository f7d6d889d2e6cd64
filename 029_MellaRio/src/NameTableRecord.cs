/*
 * Builds one record whose payload depends on the link kind: a sheet count, a fixed four-byte form,
 * a single name, or a file name followed by sheet names. Text is encoded with
 * SpreadsheetUtilities.EncodeAsSingleByteChars, and a flag byte is set whenever the encoded length
 * differs from the character count. If the sheet list would take the payload past MaxRecordSize,
 * the remaining entries go into PacketChunk continuation records. WriteTo then emits the main
 * record followed by those chunks.
 */
using System;
using System.Collections;
using System.Text;

internal class NameTableRecord : PacketBase
{
	private const int MaxRecordSize = 8224;

	private ArrayList continueRecords;

	internal NameTableRecord()
	{
		base.Tag(430);
	}

	internal void WriteRecord(Hyperlink3 link, int sheetCount)
	{
		switch (link.Kind())
		{
		case RecordKind2.External:
			this.WriteNameTable(link.Address(), link.SubAddresses());
			return;
		case RecordKind2.Internal:
			this.WriteIndex((ushort)sheetCount);
			return;
		case RecordKind2.AddIn:
			this.WriteEmpty();
			return;
		case RecordKind2.Dde:
		case RecordKind2.Ole:
			this.WriteName(link.Address());
			return;
		}
	}

	internal void WriteIndex(ushort sheetCount)
	{
		base.Size(4);
		this.data = new byte[4];
		this.data[0] = BitConverter.GetBytes(sheetCount)[0];
		this.data[1] = BitConverter.GetBytes(sheetCount)[1];
		this.data[2] = 1;
		this.data[3] = 4;
	}

	internal void WriteEmpty()
	{
		base.Size(4);
		this.data = new byte[4];
		this.data[0] = 1;
		this.data[2] = 1;
		this.data[3] = 58;
	}

	/// <summary>
	/// The payload is two zero bytes, a character count, a flag byte and the encoded text. For
	/// example, a 4-character name encoded to 4 bytes gives size 9 and flag 0.
	/// </summary>
	internal void WriteName(string name)
	{
		byte[] nameBytes = SpreadsheetUtilities.EncodeAsSingleByteChars(name);
		base.Size((short)(5 + nameBytes.Length));
		this.data = new byte[base.Size()];
		Array.Copy(BitConverter.GetBytes(name.Length), 0, this.data, 2, 2);
		this.data[4] = (byte)((name.Length != nameBytes.Length) ? 1 : 0);
		Array.Copy(nameBytes, 0, this.data, 5, nameBytes.Length);
	}

	/// <summary>
	/// The header holds the sheet count, the file-name character count, a flag and the file-name
	/// bytes from offset 5. Each sheet entry that follows takes three bytes (a two-byte count and a
	/// flag) plus its encoded bytes.
	/// </summary>
	internal void WriteNameTable(string fileName, string[] sheetNames)
	{
		byte[] fileNameBytes = SpreadsheetUtilities.EncodeAsSingleByteChars(fileName);
		base.Size((short)(5 + fileNameBytes.Length));
		byte[][] sheetNameBytes = new byte[sheetNames.Length][];
		// Holds the index of the first sheet entry that would push the size past MaxRecordSize, or
		// -1 if all entries fit. Once it is set, later entries are no longer added to the size.
		int overflow = -1;
		for (int i = 0; i < sheetNames.Length; i++)
		{
			sheetNameBytes[i] = SpreadsheetUtilities.EncodeAsSingleByteChars(sheetNames[i]);
			if (overflow == -1)
			{
				int entrySize = 3 + ((sheetNameBytes[i] == null) ? 0 : sheetNameBytes[i].Length);
				if (base.Size() + entrySize <= MaxRecordSize)
				{
					base.Size((short)(base.Size() + entrySize));
				}
				else
				{
					overflow = i;
				}
			}
		}

		this.data = new byte[base.Size()];
		Array.Copy(BitConverter.GetBytes((ushort)sheetNames.Length), 0, this.data, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)fileName.Length), 0, this.data, 2, 2);
		this.data[4] = (byte)((fileName.Length == fileNameBytes.Length) ? 0 : 1);
		Array.Copy(fileNameBytes, 0, this.data, 5, fileNameBytes.Length);
		int offset = 5 + fileNameBytes.Length;
		// Only entries before the overflow index are written here; the rest go into continuation
		// chunks.
		int count = (overflow == -1) ? sheetNames.Length : overflow;
		for (int i = 0; i < count; i++)
		{
			Array.Copy(BitConverter.GetBytes((ushort)sheetNames[i].Length), 0, this.data, offset, 2);
			if (sheetNameBytes[i] != null)
			{
				this.data[offset + 2] = (byte)((sheetNames[i].Length == sheetNameBytes[i].Length) ? 0 : 1);
				Array.Copy(sheetNameBytes[i], 0, this.data, offset + 3, sheetNameBytes[i].Length);
				offset += 3 + sheetNameBytes[i].Length;
			}
			else
			{
				this.data[offset + 2] = 0;
				offset += 3;
			}
		}

		if (overflow == -1)
		{
			return;
		}

		// A chunk is closed when adding the next entry would take it past MaxRecordSize. The
		// entries from overflow up to that entry are copied into it, and chunkSize restarts. As a
		// result, overflow always marks the first entry not yet written.
		int chunkSize = 0;
		this.continueRecords = new ArrayList();
		int next = overflow;
		while (next < sheetNames.Length)
		{
			int entrySize = 3 + ((sheetNameBytes[next] == null) ? 0 : sheetNameBytes[next].Length);
			if (chunkSize + entrySize > MaxRecordSize)
			{
				byte[] chunk = new byte[chunkSize];
				offset = 0;
				for (; overflow < next; overflow++)
				{
					Array.Copy(BitConverter.GetBytes((ushort)sheetNames[overflow].Length), 0, chunk, offset, 2);
					if (sheetNameBytes[overflow] != null)
					{
						chunk[offset + 2] = (byte)((sheetNames[overflow].Length == sheetNameBytes[overflow].Length) ? 0 : 1);
						Array.Copy(sheetNameBytes[overflow], 0, chunk, offset + 3, sheetNameBytes[overflow].Length);
						offset += 3 + sheetNameBytes[overflow].Length;
					}
					else
					{
						chunk[offset + 2] = 0;
						offset += 3;
					}
				}
				PacketChunk continueRecord = new PacketChunk();
				continueRecord.SetPayload(chunk);
				this.continueRecords.Add(continueRecord);
				chunkSize = 0;
			}
			chunkSize += entrySize;
			next++;
		}

		// Any entries still counted in chunkSize go into one final chunk.
		if (chunkSize == 0)
		{
			return;
		}

		offset = 0;
		byte[] lastChunk = new byte[chunkSize];
		for (; overflow < sheetNames.Length; overflow++)
		{
			Array.Copy(BitConverter.GetBytes((ushort)sheetNames[overflow].Length), 0, lastChunk, offset, 2);
			if (sheetNames[overflow] != null)
			{
				lastChunk[offset + 2] = (byte)((sheetNames[overflow].Length == sheetNameBytes[overflow].Length) ? 0 : 1);
				Array.Copy(sheetNameBytes[overflow], 0, lastChunk, offset + 3, sheetNameBytes[overflow].Length);
				offset += 3 + sheetNameBytes[overflow].Length;
			}
			else
			{
				lastChunk[offset + 2] = 0;
				offset += 3;
			}
		}
		PacketChunk lastRecord = new PacketChunk();
		lastRecord.SetPayload(lastChunk);
		this.continueRecords.Add(lastRecord);
	}

	/// <summary>
	/// Upper-cases the path, splits it on backslashes and writes one of three layouts. These are a
	/// single name, a drive path whose colon and first separator are dropped and whose other
	/// separators become byte 3, or a path whose parts are joined with byte 3. Each layout is sized
	/// as its text length plus 16 and holds that length plus 2 at offset 2. The text is followed by
	/// byte 6 and a six-byte suffix three bytes later.
	/// </summary>
	internal void WriteFileLink(string path)
	{
		string upperPath = path.ToUpper();
		string[] parts = upperPath.Split(new char[] { '\\' });
		if (parts.Length == 1)
		{
			base.Size((short)(7 + parts[0].Length + 9));
			this.data = new byte[base.Size()];
			ushort length = (ushort)(2 + parts[0].Length);
			Array.Copy(BitConverter.GetBytes(length), 0, this.data, 2, 2);
			Array.Copy(Encoding.ASCII.GetBytes(parts[0]), 0, this.data, 7, parts[0].Length);
			this.data[7 + upperPath.Length] = 6;
			string suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
			Array.Copy(Encoding.ASCII.GetBytes(suffix), 0, this.data, parts[0].Length + 10, 6);
			this.data[6] = 8;
		}
		else if (upperPath[1] == ':')
		{
			// For example, C:\A\B becomes the four characters C, A, byte 3, B, giving size 20 and
			// a length field of 6.
			upperPath = upperPath.Replace('\\', '\u0003');
			upperPath = string.Concat(upperPath[0], upperPath.Substring(3));
			base.Size((short)(upperPath.Length + 16));
			this.data = new byte[base.Size()];
			this.data[6] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)(upperPath.Length + 2)), 0, this.data, 2, 2);
			Array.Copy(Encoding.ASCII.GetBytes(upperPath), 0, this.data, 7, upperPath.Length);
			int end = this.data.Length - 9;
			this.data[end] = 6;
			string suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
			Array.Copy(Encoding.ASCII.GetBytes(suffix), 0, this.data, end + 3, 6);
		}
		else
		{
			base.Size((short)(upperPath.Length + 16));
			this.data = new byte[base.Size()];
			ushort length = (ushort)(2 + upperPath.Length);
			Array.Copy(BitConverter.GetBytes(length), 0, this.data, 2, 2);
			int offset = 7;
			for (int i = 0; i < parts.Length; i++)
			{
				Array.Copy(Encoding.ASCII.GetBytes(parts[i]), 0, this.data, offset, parts[i].Length);
				offset += parts[i].Length;
				if (i < parts.Length - 1)
				{
					this.data[offset] = 3;
					offset++;
				}
			}
			this.data[6] = 8;
			this.data[offset] = 6;
			string suffix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
			Array.Copy(Encoding.ASCII.GetBytes(suffix), 0, this.data, offset + 3, 6);
		}
		this.data[0] = 1;
		this.data[5] = 1;
	}

	/// <summary>
	/// Writes a four-byte header of tag and size, then the payload, then each continuation chunk;
	/// the size covers only this payload.
	/// </summary>
	internal void WriteTo(BinaryStreamWriter writer)
	{
		byte[] buffer = new byte[this.data.Length + 4];
		Array.Copy(BitConverter.GetBytes(base.Tag()), 0, buffer, 0, 2);
		Array.Copy(BitConverter.GetBytes(base.Size()), 0, buffer, 2, 2);
		Array.Copy(this.data, 0, buffer, 4, this.data.Length);
		writer.Write(buffer);
		if (this.continueRecords == null || this.continueRecords.Count == 0)
		{
			return;
		}
		for (int i = 0; i < this.continueRecords.Count; i++)
		{
			PacketChunk continueRecord = (PacketChunk)this.continueRecords[i];
			continueRecord.WriteTo(writer);
		}
	}
}
