/*
 * Serializes four header and footer text lists from a StyleRecord4 into a record payload. The
 * payload starts with a 38-byte fixed block that holds a flags byte at offset 28 and four length
 * slots at offsets 30 to 37. After that block, each present string follows as a length, a marker
 * byte and UTF-16 text. The length is grown for every present string before the buffer is
 * allocated, so WriteString writes inside it.
 */
using MellaRio.Core.Converter.Spreadsheet;

using System;
using System.Text;

internal class ExternalNameRecord : PacketBase
{
	internal ExternalNameRecord() : base()
	{
		SetCode((short)0x89C);
	}

	internal void WriteExternalName(StyleRecord4 style)
	{
		int index = 0;
		string evenHeader = this.JoinStrings(style.evenHeader);
		string evenFooter = this.JoinStrings(style.evenFooter);
		string firstHeader = this.JoinStrings(style.firstHeader);
		string firstFooter = this.JoinStrings(style.firstFooter);
		// Each present string adds 3 bytes (a 2-byte length plus a marker) and 2 bytes per
		// character; a 10-character even header makes the length 38 + 23 = 61.
		SetLength(38);
		if (evenHeader != null)
		{
			SetLength((short)(GetLength() + 3 + evenHeader.Length * 2));
		}
		if (evenFooter != null)
		{
			SetLength((short)(GetLength() + 3 + evenFooter.Length * 2));
		}
		if (firstHeader != null)
		{
			SetLength((short)(GetLength() + 3 + firstHeader.Length * 2));
		}
		if (firstFooter != null)
		{
			SetLength((short)(GetLength() + 3 + firstFooter.Length * 2));
		}
		this.dataCache = new byte[GetLength()];
		// The first two payload bytes repeat the record code 0x89C, low byte first.
		this.dataCache[0] = (byte)(0x9c);
		this.dataCache[1] = (byte)(0x8);
		index = 28;
		this.dataCache[index] = (byte)(style.GetFlags());
		index += 2;
		// The four length slots are stepped over even when a string is absent, which leaves zeros
		// there, so each slot stays at a fixed position.
		if (evenHeader != null)
		{
			Array.Copy(BitConverter.GetBytes((ushort)(evenHeader.Length)), 0, dataCache, index, 2);
		}
		index += 2;
		if (evenFooter != null)
		{
			Array.Copy(BitConverter.GetBytes((ushort)(evenFooter.Length)), 0, dataCache, index, 2);
		}
		index += 2;
		if (firstHeader != null)
		{
			Array.Copy(BitConverter.GetBytes((ushort)(firstHeader.Length)), 0, dataCache, index, 2);
		}
		index += 2;
		if (firstFooter != null)
		{
			Array.Copy(BitConverter.GetBytes((ushort)(firstFooter.Length)), 0, dataCache, index, 2);
		}
		index += 2;
		if (evenHeader != null)
		{
			this.WriteString(ref index, evenHeader);
		}
		if (evenFooter != null)
		{
			this.WriteString(ref index, evenFooter);
		}
		if (firstHeader != null)
		{
			this.WriteString(ref index, firstHeader);
		}
		if (firstFooter != null)
		{
			this.WriteString(ref index, firstFooter);
		}
	}

	/// <summary>
	/// Writes the character count, a 1 byte, then the text at two bytes per character, and moves
	/// index past all of it so the next string follows directly.
	/// </summary>
	internal void WriteString(ref int index, string text)
	{
		Array.Copy(BitConverter.GetBytes((ushort)(text.Length)), 0, dataCache, index, 2);
		index = index + 2;
		dataCache[index++] = (byte)(0x1);
		Array.Copy(Encoding.Unicode.GetBytes(text), 0, dataCache, index, text.Length * 2);
		index = index + (text.Length * 2);
	}

	/// <summary>
	/// Concatenates the non-null parts in order. It returns null for a null array and when nothing
	/// was appended, so an empty list counts as absent and adds no bytes.
	/// </summary>
	internal String JoinStrings(String[] parts)
	{
		StringBuilder builder;
		int index = 0;
		if (parts == null)
		{
			return null;
		}
		builder = new StringBuilder();
		for (index = 0; index < parts.Length; index = index + 1)
		{
			if (parts[index] == null)
			{
				continue;
			}
			builder.Append(parts[index]);
		}
		if (builder.Length == 0)
		{
			return null;
		}
		return builder.ToString();
	}
}
