/*
 * Serializes a named style into this packet's data: a 20-byte header carrying flag bits and the
 * entry count, followed by the style name as UTF-16, two bytes per character.
 */
using System;
using System.Text;

internal class CreateFileCommand : PacketBase
{
	internal CreateFileCommand(NamedStyle style)
	{
		Tag(2191);
		Size(20);
		if (style.Name() != null)
		{
			Size((short)(Size() + style.Name().Length * 2));
		}
		data = new byte[Size()];
		data[0] = 143;
		data[1] = 8;
		byte flags = 0;
		if (style.IsEnabled())
		{
			flags |= 2;
		}
		if (style.IsLocked())
		{
			flags |= 4;
		}
		data[12] = flags;
		EntryList6 entries = style.Entries();
		System.Array.Copy(System.BitConverter.GetBytes(entries.Count), 0, data, 14, 4);
		int offset = 20;
		if (style.Name() != null)
		{
			// Only the first two bytes of the length are copied; with no name, bytes 18 and 19
			// stay zero.
			System.Array.Copy(System.BitConverter.GetBytes(style.Name().Length), 0, data, 18, 2);
			byte[] nameBytes = System.Text.Encoding.Unicode.GetBytes(style.Name());
			System.Array.Copy(nameBytes, 0, data, offset, nameBytes.Length);
		}
	}
}
