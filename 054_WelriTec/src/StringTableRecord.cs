/*
 * Adapts a StringCollection to RecordBase's reading and writing. The static helpers wrap the
 * collection in a record and call the base Read or Write; the overrides report the string count,
 * append each string read, write each stored string and declare no extra data.
 */
using System.Collections.Specialized;
using System.IO;

internal class StringTableRecord : RecordBase
{
	private readonly StringCollection strings;

	internal StringTableRecord(StringCollection strings)
	{
		this.strings = strings;
	}

	internal static void Read(BinaryReader reader, CountedFlag flag, StringCollection strings)
	{
		Read(reader, flag.Position, flag.Length, strings);
	}

	internal static void Read(BinaryReader reader, int position, int length, StringCollection strings)
	{
		new StringTableRecord(strings).Read(reader, position, length);
	}

	internal static void Read(BinaryReader reader, StringCollection strings)
	{
		new StringTableRecord(strings).Read(reader);
	}

	internal static int Write(BinaryWriter writer, StringCollection strings)
	{
		return Write(writer, strings, compact: false);
	}

	internal static int Write(BinaryWriter writer, StringCollection strings, bool compact)
	{
		return new StringTableRecord(strings).Write(writer, compact);
	}

	protected override void AddString(string value, BinaryReader reader)
	{
		// Strings are appended, so reading into a non-empty collection keeps its earlier entries.
		strings.Add(value);
	}

	protected override int GetStringCount()
	{
		return strings.Count;
	}

	protected override int GetExtraDataSize()
	{
		return 0;
	}

	protected override void WriteStrings(BinaryWriter writer)
	{
		foreach (string item in strings)
		{
			RecordBase.WriteString(item, writer);
		}
	}
}
