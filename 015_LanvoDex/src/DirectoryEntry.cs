/*
 * Holds one fixed 128-byte directory record and converts it to and from binary. The layout is a
 * 64-byte UTF-16 name buffer, a ushort name length that includes a two-byte terminator, type and
 * color bytes, left, right and child ids, a 16-byte class GUID, state bits, creation and modified
 * times, the start sector, a 32-bit stream size and four reserved bytes. The reader constructor
 * parses this layout and WriteEntry emits it in the same order.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Base.FileSystem;

internal class DirectoryEntry
{
	internal const int EntrySize = 128;
	/// <summary>
	/// Same value as uint.MaxValue, which the constructors use for absent sibling, child and sector
	/// ids.
	/// </summary>
	internal const uint NoValue = 4294967295u;
	private const int NameBufferSize = 64;
	private const int ClassIdSize = 16;
	private const int TimestampsSize = 20;

	internal uint ChildId;
	internal Guid ClassId;
	internal long CreationTime;
	internal DirEntryColor Color;
	internal DirEntryType EntryType;
	internal bool IsRoot;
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
		LeftSiblingId = uint.MaxValue;
		RightSiblingId = uint.MaxValue;
		ChildId = uint.MaxValue;
		ClassId = Guid.Empty;
	}

	internal DirectoryEntry(string name, bool isRoot, Guid classId) : this()
	{
		Name = name;
		EntryType = isRoot ? DirEntryType.Root : DirEntryType.Storage;
		ClassId = classId;
		// Root entries start with no sector, while storage entries start at sector 0.
		StartSector = isRoot ? uint.MaxValue : 0u;
	}

	internal DirectoryEntry(string name, DirEntryType entryType, long streamSize) : this()
	{
		Name = name;
		EntryType = entryType;
		StreamSize = streamSize;
		StartSector = uint.MaxValue;
	}

	internal DirectoryEntry(BinaryReader reader)
	{
		// Kept so that an invalid entry can jump to the end of its 128-byte record.
		int start = (int)reader.BaseStream.Position;
		byte[] nameBytes = reader.ReadBytes(NameBufferSize);
		// This constructor does not chain to the parameterless one, so an early return leaves
		// every field at its type default.
		if (nameBytes.Length < NameBufferSize)
		{
			return;
		}

		int nameLength = reader.ReadUInt16();
		if (nameLength > NameBufferSize)
		{
			return;
		}

		if (nameLength <= 0)
		{
			Name = null;
		}
		else if (nameLength <= nameBytes.Length)
		{
			// The stored length counts the terminator. For example, "Root" is 8 bytes and is
			// stored as 10, so 8 bytes are decoded.
			Name = Encoding.Unicode.GetString(nameBytes, 0, nameLength - 2);
		}
		else
		{
			throw new InvalidOperationException("");
		}

		EntryType = (DirEntryType)reader.ReadByte();
		if (EntryType == DirEntryType.Invalid)
		{
			// Skips the remaining bytes of an unused record.
			reader.BaseStream.Position = (long)(start + EntrySize);
			return;
		}

		Color = (DirEntryColor)reader.ReadByte();
		LeftSiblingId = reader.ReadUInt32();
		RightSiblingId = reader.ReadUInt32();
		ChildId = reader.ReadUInt32();
		ClassId = new Guid(reader.ReadBytes(ClassIdSize));
		StateBits = reader.ReadUInt32();
		CreationTime = reader.ReadInt64();
		// The last 20 bytes hold the modified time (8), start sector (4), stream size (4) and a
		// reserved int (4). They are read only if that many bytes remain.
		if (DataUtilities.CanRead(reader, TimestampsSize))
		{
			ModifiedTime = reader.ReadInt64();
			StartSector = reader.ReadUInt32();
			StreamSize = reader.ReadUInt32();
			reader.ReadInt32();
		}
	}

	internal void WriteEntry(BinaryWriter writer)
	{
		byte[] nameBuffer = new byte[NameBufferSize];
		int nameLength;
		if (DataUtilities.IsNonEmpty(Name))
		{
			byte[] nameBytes = Encoding.Unicode.GetBytes(Name);
			// The limit of 62 bytes, or 31 UTF-16 units, leaves room for the terminator, which
			// comes from the zeroed buffer.
			if (nameBytes.Length > NameBufferSize - 2)
			{
				throw new InvalidOperationException(string.Format("", Name));
			}
			Array.Copy(nameBytes, 0, nameBuffer, 0, nameBytes.Length);
			nameLength = nameBytes.Length + 2;
		}
		else
		{
			nameLength = 0;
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
		// Only the low 32 bits are written, matching the 32-bit read.
		writer.Write((uint)StreamSize);
		// Writes a four-byte int as the reserved field, bringing the record to 128 bytes.
		writer.Write(0);
	}
}
