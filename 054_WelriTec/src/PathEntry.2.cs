/*
 * Stores an index with name, path and comment strings. It reads and writes them as a size-prefixed
 * record, and the strings pass through Serializer.
 */
using System;
using System.IO;

internal class PathEntry
{
	#region Fields

	internal int Index;
	internal string Name = "";
	internal string Path = "";
	internal string Comment = "";

	#endregion

	#region Constructors

	internal PathEntry(int index, string name, string path)
	{
		Index = index;
		Name = name;
		Path = path;
	}

	internal PathEntry(BinaryReader reader)
	{
		// The leading size value is read and ignored.
		reader.ReadInt32();
		// Only the low 16 bits are kept, so 0x00010005 becomes 5.
		Index = reader.ReadInt32() & 65535;
		Name = Serializer.ᜀ(reader);
		Path = Serializer.ᜀ(reader);
		Comment = Serializer.ᜀ(reader);
	}

	#endregion

	#region Methods

	internal void WriteTo(BinaryWriter writer)
	{
		// The size counts the 4-byte index plus the three serialized strings, not the size field
		// itself.
		int size = 4 + Serializer.ᜀ(Name) + Serializer.ᜀ(Path) + Serializer.ᜀ(Comment);
		writer.Write(size);
		writer.Write(Index);
		Serializer.ᜀ(writer, Name);
		Serializer.ᜀ(writer, Path);
		Serializer.ᜀ(writer, Comment);
	}

	public override string ToString()
	{
		string format = WelriTec.BookmarkStart.b("", 7);
		object[] values = new object[4];
		values[0] = Index;
		values[1] = Name;
		values[2] = Path;
		values[3] = Comment;
		return string.Format(format, values);
	}

	#endregion
}
