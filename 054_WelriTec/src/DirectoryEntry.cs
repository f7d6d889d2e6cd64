using System;
using System.IO;
using System.Text;

using WelriTec.Documents.Converters;

class DirectoryEntry
{
	internal const int DirectoryEntrySize = 128;
	internal const uint NoStream = 0xFFFFFFFF;

	const int NameFieldSize = 64;
	const int ClassIdSize = 16;
	const int TrailingFieldsSize = 20;

	internal uint ChildId;
	internal Guid ClassId;
	internal long CreatedTime;
	internal DirEntryColor Color;
	internal DirEntryType EntryType;
	internal bool IsActive;
	internal uint LeftSiblingId;
	internal long ModifiedTime;
	internal string Name;
	internal uint RightSiblingId;
	internal uint StartSector;
	internal long Size;
	internal uint StateBits;

	#region Constructors
	/// <summary>
	/// Construct an empty directory entry
	/// </summary>
	internal DirectoryEntry()
	{
		EntryType = DirEntryType.Invalid;
		Color = DirEntryColor.Black;
		LeftSiblingId = NoStream;
		RightSiblingId = NoStream;
		ChildId = NoStream;
		ClassId = Guid.Empty;
	}

	/// <summary>
	/// Construct a directory entry for a named storage
	/// </summary>
	internal DirectoryEntry(string name, bool isDirectory, Guid classId) : this()
	{
		Name = name;
		EntryType = isDirectory ? DirEntryType.Dir : DirEntryType.File;
		ClassId = classId;
		StartSector = isDirectory ? NoStream : 0u;
	}

	/// <summary>
	/// Construct a directory entry of the given type and size
	/// </summary>
	internal DirectoryEntry(string name, DirEntryType type, long size) : this()
	{
		Name = name;
		EntryType = type;
		Size = size;
		StartSector = NoStream;
	}

	internal DirectoryEntry(BinaryReader reader)
	{
		var startPos = (int)reader.BaseStream.Position;

		//64 bytes
		var nameField = reader.ReadBytes(NameFieldSize);
		if (nameField.Length < NameFieldSize)    //invalid entry
		{
			return;
		}

		int nameSize = reader.ReadUInt16();   //number of bytes in name field

		if (nameSize > NameFieldSize)  //invalid entry
			return;

		if (nameSize > 0)
		{
			if (nameSize > nameField.Length)
				throw new InvalidOperationException();
			Name = Encoding.Unicode.GetString(nameField, 0, nameSize - 2);
		}
		else
			Name = null;

		//1 byte
		EntryType = (DirEntryType)reader.ReadByte();

		if (EntryType == DirEntryType.Invalid)  //empty entry
		{
			reader.BaseStream.Position = startPos + DirectoryEntrySize;
			return; 
		}

		//1 byte
		Color = (DirEntryColor)reader.ReadByte();

		//4 bytes
		LeftSiblingId = reader.ReadUInt32();

		//4 bytes
		RightSiblingId = reader.ReadUInt32();

		//4 bytes
		ChildId = reader.ReadUInt32();

		//16 bytes
		var b = reader.ReadBytes(ClassIdSize);
		ClassId = new Guid(b);

		//4 bytes
		StateBits = reader.ReadUInt32();

		//8 bytes
		CreatedTime = reader.ReadInt64();

		if (!Utilities2.CanRead(reader, TrailingFieldsSize))  //invalid entry
			return;

		//8 bytes
		ModifiedTime = reader.ReadInt64();

		//4 bytes
		StartSector = reader.ReadUInt32();

		//4 bytes
		Size = reader.ReadUInt32();

		//4 bytes
		reader.ReadInt32();  
	}
	#endregion

	/// <summary>
	/// Serialize the entry to its 128 byte directory record
	/// </summary>
	internal void Write(BinaryWriter writer)
	{
		byte[] nameField;
		int length;
		byte[] nameBytes;

		nameField = new byte[NameFieldSize];

		//set up variable length data
		if (Utilities2.HasText(Name))
		{
			nameBytes = Encoding.Unicode.GetBytes(Name);
			if (nameBytes.Length > 62)    //leave room for a 2-byte null terminator
				throw new InvalidOperationException(string.Format("Entry Name '{0}' is too long (exceeds 31 chars)", Name));
			Array.Copy(nameBytes, 0, nameField, 0, nameBytes.Length);
			length = nameBytes.Length + 2;  //make room for null terminator
		}
		else
			length = 0;

		// Write out the entry
		writer.Write(nameField, 0, NameFieldSize);	//64 byte field
		writer.Write((ushort)length);       //2 byte field
		writer.Write((byte)EntryType);		//1 byte field
		writer.Write((byte)Color);			//1 byte field
		writer.Write(LeftSiblingId);		//4 byte field
		writer.Write(RightSiblingId);		//4 byte field
		writer.Write(ChildId);				//4 byte field
		writer.Write(ClassId.ToByteArray());			//16 byte field
		writer.Write(StateBits);			//4 byte field
		writer.Write(CreatedTime);			//8 byte field
		writer.Write(ModifiedTime);			//8 byte field
		writer.Write(StartSector);			//4 byte field
		writer.Write((uint)Size);			//4 byte field
		writer.Write(0);					//4 byte field
	}
}
