/*
 * Reads and writes one fixed 128-byte directory record: a 64-byte UTF-16 name buffer, its byte
 * length, type, colour, three sibling and child ids, a class GUID, state bits, two timestamps, the
 * start sector and the size. The field widths written by Write add up to exactly EntrySize. The
 * parameterless constructor marks every link as NoStreamId. The other two constructors build a
 * storage or root entry, or a typed stream entry, on top of those defaults.
 */
using System;
using System.IO;
using System.Text;
using WelriTec.Documents.Converters;

internal class DirectoryEntry
{
	internal const int EntrySize = 128;

	internal const uint NoStreamId = uint.MaxValue;

	private const int NameBufferSize = 64;

	private const int ClassIdSize = 16;

	private const int TailSize = 20;

	/// <summary>
	/// Id of the first child entry in the tree's list, or NoStreamId.
	/// </summary>
	internal uint ChildId;

	internal Guid ClassId;

	internal long CreationTime;

	internal DirEntryColor Color;

	internal DirEntryType EntryType;

	internal bool IsMiniStream;

	internal uint LeftSiblingId;

	internal long ModifiedTime;

	internal string Name;

	internal uint RightSiblingId;

	internal uint StartSector;

	internal long StreamSize;

	internal uint StateBits;

	internal DirectoryEntry()
	{
		EntryType = DirEntryType.Invalid;
		Color = DirEntryColor.Black;
		LeftSiblingId = NoStreamId;
		RightSiblingId = NoStreamId;
		ChildId = NoStreamId;
		ClassId = Guid.Empty;
	}

	internal DirectoryEntry(string name, bool isRoot, Guid classId)
		: this()
	{
		Name = name;
		EntryType = isRoot ? DirEntryType.Root : DirEntryType.Storage;
		ClassId = classId;
		// Root entries start with no sector, while storages start at sector 0.
		StartSector = isRoot ? NoStreamId : 0u;
	}

	internal DirectoryEntry(string name, DirEntryType entryType, long streamSize)
		: this()
	{
		Name = name;
		EntryType = entryType;
		StreamSize = streamSize;
		StartSector = NoStreamId;
	}

	/// <summary>
	/// Does not chain to the default constructor, so an early return leaves every field, sibling
	/// ids included, at its zero default.
	/// </summary>
	internal DirectoryEntry(BinaryReader reader)
	{
		int keyId = 9;
		int start = (int)reader.BaseStream.Position;
		byte[] nameBytes = reader.ReadBytes(NameBufferSize);
		if (nameBytes.Length < NameBufferSize)
		{
			return;
		}
		int nameLength = reader.ReadUInt16();
		if (nameLength > NameBufferSize)
		{
			return;
		}
		// The stored length counts a 2-byte terminator, so a length of 22 decodes 20 bytes, which
		// is 10 characters.
		if (nameLength <= 0)
		{
			Name = null;
		}
		else if (nameLength <= nameBytes.Length)
		{
			Name = Encoding.Unicode.GetString(nameBytes, 0, nameLength - 2);
		}
		else
		{
			throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", keyId));
		}
		EntryType = (DirEntryType)reader.ReadByte();
		// An invalid entry skips the rest of its 128 bytes so the next record starts at the right
		// position.
		if (EntryType == DirEntryType.Invalid)
		{
			reader.BaseStream.Position = start + EntrySize;
			return;
		}
		Color = (DirEntryColor)reader.ReadByte();
		LeftSiblingId = reader.ReadUInt32();
		RightSiblingId = reader.ReadUInt32();
		ChildId = reader.ReadUInt32();
		ClassId = new Guid(reader.ReadBytes(ClassIdSize));
		StateBits = reader.ReadUInt32();
		CreationTime = reader.ReadInt64();
		// The last 20 bytes are read only when StringHelper.ᜀ(reader, TailSize) returns true;
		// otherwise those fields keep their defaults.
		if (StringHelper.ᜀ(reader, TailSize))
		{
			ModifiedTime = reader.ReadInt64();
			StartSector = reader.ReadUInt32();
			StreamSize = reader.ReadUInt32();
			reader.ReadInt32();
		}
	}

	internal void Write(BinaryWriter writer)
	{
		int keyId = 2;
		byte[] nameBuffer = new byte[NameBufferSize];
		int nameLength;
		if (!StringHelper.ᜋ(Name))
		{
			nameLength = 0;
		}
		else
		{
			byte[] nameBytes = Encoding.Unicode.GetBytes(Name);
			// Names are limited to 62 bytes (31 UTF-16 characters) so that the terminator still
			// fits in the 64-byte buffer.
			if (nameBytes.Length > 62)
			{
				throw new InvalidOperationException(string.Format(WelriTec.Collections.ColumnCollection.b("", keyId), Name));
			}
			Array.Copy(nameBytes, 0, nameBuffer, 0, nameBytes.Length);
			nameLength = nameBytes.Length + 2;
		}
		writer.Write(nameBuffer);
		writer.Write((ushort)nameLength);
		writer.Write((byte)EntryType);
		writer.Write((byte)Color);
		writer.Write(LeftSiblingId);
		writer.Write(RightSiblingId);
		writer.Write(ChildId);
		writer.Write(ClassId.ToByteArray());
		writer.Write(StateBits);
		writer.Write(CreationTime);
		writer.Write(ModifiedTime);
		writer.Write(StartSector);
		writer.Write((uint)StreamSize);
		// Four trailing zero bytes complete the 128-byte record.
		writer.Write(0);
	}
}
