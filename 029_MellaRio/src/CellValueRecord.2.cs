using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellValueRecord : RecordBase
{
	private ArrayList chunks;

	internal CellValueRecord()
	{
		eml(430);
	}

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

	internal void WriteIndex(ushort count)
	{
		emh(4);
		emd = new byte[4];
		emd[0] = BitConverter.GetBytes(count)[0];
		emd[1] = BitConverter.GetBytes(count)[1];
		emd[2] = 1;
		emd[3] = 4;
	}

	internal void WriteEmpty()
	{
		emh(4);
		emd = new byte[4];
		emd[0] = 1;
		emd[2] = 1;
		emd[3] = 58;
	}

	internal void WriteString(string text)
	{
		byte[] bytes = TextHelper.ayjo(text);
		emh((short)(5 + bytes.Length));
		emd = new byte[emg()];
		Array.Copy(BitConverter.GetBytes(text.Length), 0, emd, 2, 2);
		emd[4] = text.Length == bytes.Length ? (byte)0 : (byte)1;
		Array.Copy(bytes, 0, emd, 5, bytes.Length);
	}

	internal void WriteStringTable(string url, string[] sheetNames)
	{
		byte[] urlBytes = TextHelper.ayjo(url);
		emh((short)(5 + urlBytes.Length));
		byte[][] nameBytes = new byte[sheetNames.Length][];
		int overflowIndex = -1;
		for (int index = 0; index < sheetNames.Length; index++)
		{
			nameBytes[index] = TextHelper.ayjo(sheetNames[index]);
			if (overflowIndex == -1)
			{
				int entrySize = 3 + (nameBytes[index] == null ? 0 : nameBytes[index].Length);
				if (emg() + entrySize <= 8224)
				{
					emh((short)(emg() + (short)entrySize));
				}
				else
				{
					overflowIndex = index;
				}
			}
		}

		emd = new byte[emg()];
		Array.Copy(BitConverter.GetBytes((ushort)sheetNames.Length), 0, emd, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)url.Length), 0, emd, 2, 2);
		emd[4] = url.Length == urlBytes.Length ? (byte)0 : (byte)1;
		Array.Copy(urlBytes, 0, emd, 5, urlBytes.Length);
		int offset = 5 + urlBytes.Length;
		int inlineCount = overflowIndex == -1 ? sheetNames.Length : overflowIndex;
		for (int index = 0; index < inlineCount; index++)
		{
			Array.Copy(BitConverter.GetBytes((ushort)sheetNames[index].Length), 0, emd, offset, 2);
			if (nameBytes[index] != null)
			{
				emd[offset + 2] = sheetNames[index].Length == nameBytes[index].Length ? (byte)0 : (byte)1;
				Array.Copy(nameBytes[index], 0, emd, offset + 3, nameBytes[index].Length);
				offset += 3 + nameBytes[index].Length;
			}
			else
			{
				emd[offset + 2] = 0;
				offset += 3;
			}
		}

		if (overflowIndex == -1)
			return;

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
				chunk.eml(chunkData);
				chunks.Add(chunk);
				chunkSize = 0;
			}
			chunkSize += entrySize;
		}

		if (chunkSize == 0)
			return;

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
		tail.eml(tailData);
		chunks.Add(tail);
	}

	internal void WriteFilePath(string path)
	{
		string upper = path.ToUpper();
		string[] parts = upper.Split(new char[] { '\\' });
		if (parts.Length == 1)
		{
			emh((short)(7 + parts[0].Length + 9));
			emd = new byte[emg()];
			ushort length = (ushort)(2 + parts[0].Length);
			Array.Copy(BitConverter.GetBytes(length), 0, emd, 2, 2);
			Array.Copy(Encoding.ASCII.GetBytes(parts[0]), 0, emd, 7, parts[0].Length);
			emd[7 + upper.Length] = 6;
			string suffix = RecordTableEnumerator.b("", 4);
			Array.Copy(Encoding.ASCII.GetBytes(suffix), 0, emd, parts[0].Length + 10, 6);
			emd[6] = 8;
		}
		else if (upper[1] == ':')
		{
			upper = upper.Replace('\\', '\u0003');
			upper = upper[0] + upper.Substring(3);
			emh((short)(upper.Length + 16));
			emd = new byte[emg()];
			emd[6] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)(upper.Length + 2)), 0, emd, 2, 2);
			Array.Copy(Encoding.ASCII.GetBytes(upper), 0, emd, 7, upper.Length);
			int suffixOffset = emd.Length - 9;
			emd[suffixOffset] = 6;
			string suffix = RecordTableEnumerator.b("", 4);
			Array.Copy(Encoding.ASCII.GetBytes(suffix), 0, emd, suffixOffset + 3, 6);
		}
		else
		{
			emh((short)(upper.Length + 16));
			emd = new byte[emg()];
			ushort length = (ushort)(2 + upper.Length);
			Array.Copy(BitConverter.GetBytes(length), 0, emd, 2, 2);
			int offset = 7;
			for (int index = 0; index < parts.Length; index++)
			{
				Array.Copy(Encoding.ASCII.GetBytes(parts[index]), 0, emd, offset, parts[index].Length);
				offset += parts[index].Length;
				if (index < parts.Length - 1)
				{
					emd[offset] = 3;
					offset++;
				}
			}
			emd[6] = 8;
			emd[offset] = 6;
			string suffix = RecordTableEnumerator.b("", 4);
			Array.Copy(Encoding.ASCII.GetBytes(suffix), 0, emd, offset + 3, 6);
		}
		emd[0] = 1;
		emd[5] = 1;
	}

	internal void WriteTo(BinaryStreamWriter writer)
	{
		byte[] buffer = new byte[emd.Length + 4];
		Array.Copy(BitConverter.GetBytes(emk()), 0, buffer, 0, 2);
		Array.Copy(BitConverter.GetBytes(emg()), 0, buffer, 2, 2);
		Array.Copy(emd, 0, buffer, 4, emd.Length);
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
