/*
 * Parses one record from a binary stream in the constructor: a 32-bit Id and a 16-bit Version, and
 * only when Version is 2, two null-terminated strings and a tail that depends on Kind; for any
 * other version, Title, Author and Label stay null.
 */
using System;
using System.Text;
using System.IO;
using System;

internal class LinkRecord
{
	internal int Id;
	internal int Version;
	internal string Title;
	internal string Author;
	internal int Kind;
	internal string Label;
	internal int Code;

	internal LinkRecord(BinaryReader reader)
	{
		Id = reader.ReadInt32();
		Version = reader.ReadUInt16();
		if (Version == 2)
		{
			Title = ReadString(reader);
			Author = ReadString(reader);
			reader.ReadUInt16();
			Kind = reader.ReadUInt16();
			switch (Kind)
			{
				case 1:
					reader.ReadUInt16();
					Label = ReadString(reader);
					reader.ReadUInt16();
					break;

				case 3:
					reader.ReadInt32();
					Label = ReadString(reader);
					Code = reader.ReadInt32();
					break;
			}
		}
	}

	private static string ReadString(BinaryReader reader)
	{
		StringBuilder builder = new StringBuilder();
		// Reads chars until a null char, which is consumed but not kept, so the reader ends just
		// past the terminator.
		char character = reader.ReadChar();
		while (character != '\0')
		{
			builder.Append(character);
			character = reader.ReadChar();
		}
		return builder.ToString();
	}
}
