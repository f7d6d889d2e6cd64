/*
 * Builds the data of a packet holding up to four header and footer texts from a page setup.
 * WriteDescriptor joins each section array with ConcatStrings and grows a fixed 38-byte base by
 * each text that is present. It then writes a flags byte and four length slots, and appends the
 * texts through WriteString in the same order.
 */
using System;
using System.Text;

internal class DescriptorWriter : PacketBase
{
	internal DescriptorWriter()
	{
		Tag(2204);
	}

	internal void WriteDescriptor(PageSetup2 setup)
	{
		string evenHeader = ConcatStrings(setup.evenPageHeaderSections);
		string evenFooter = ConcatStrings(setup.evenPageFooterSections);
		string firstFooter = ConcatStrings(setup.firstPageFooterSections);
		string firstHeader = ConcatStrings(setup.firstPageHeaderSections);
		// Each present text adds 3 bytes (2 for the length, 1 for the flag) plus 2 per UTF-16
		// character, so a 5-character even header makes 38 + 13 = 51.
		Size(38);
		if (evenHeader != null)
		{
			Size((short)(Size() + (short)(3 + evenHeader.Length * 2)));
		}
		if (evenFooter != null)
		{
			Size((short)(Size() + (short)(3 + evenFooter.Length * 2)));
		}
		if (firstFooter != null)
		{
			Size((short)(Size() + (short)(3 + firstFooter.Length * 2)));
		}
		if (firstHeader != null)
		{
			Size((short)(Size() + (short)(3 + firstHeader.Length * 2)));
		}
		data = new byte[Size()];
		data[0] = 156;
		data[1] = 8;
		// The flags go at 28 and the four length slots fill 30 to 37, so pos reaches 38, where the
		// texts begin; this matches the base size.
		int pos = 28;
		data[pos] = setup.HeaderFooterFlags;
		pos += 2;
		if (evenHeader != null)
		{
			Array.Copy(BitConverter.GetBytes((ushort)evenHeader.Length), 0, data, pos, 2);
		}
		pos += 2;
		if (evenFooter != null)
		{
			Array.Copy(BitConverter.GetBytes((ushort)evenFooter.Length), 0, data, pos, 2);
		}
		pos += 2;
		if (firstFooter != null)
		{
			Array.Copy(BitConverter.GetBytes((ushort)firstFooter.Length), 0, data, pos, 2);
		}
		pos += 2;
		if (firstHeader != null)
		{
			Array.Copy(BitConverter.GetBytes((ushort)firstHeader.Length), 0, data, pos, 2);
		}
		pos += 2;
		// The texts follow the same order as the length slots, and changing the order on either
		// side breaks the pairing.
		if (evenHeader != null)
		{
			WriteString(ref pos, evenHeader);
		}
		if (evenFooter != null)
		{
			WriteString(ref pos, evenFooter);
		}
		if (firstFooter != null)
		{
			WriteString(ref pos, firstFooter);
		}
		if (firstHeader != null)
		{
			WriteString(ref pos, firstHeader);
		}
	}

	internal void WriteString(ref int pos, string text)
	{
		Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, pos, 2);
		pos += 2;
		data[pos++] = 1;
		Array.Copy(Encoding.Unicode.GetBytes(text), 0, data, pos, text.Length * 2);
		pos += text.Length * 2;
	}

	/// <summary>
	/// Null parts are skipped, and a null array or one that yields no characters returns null, so
	/// an empty text is left out like a missing one.
	/// </summary>
	internal string ConcatStrings(string[] parts)
	{
		if (parts == null)
		{
			return null;
		}
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i] != null)
			{
				builder.Append(parts[i]);
			}
		}
		if (builder.Length == 0)
		{
			return null;
		}
		return builder.ToString();
	}
}
