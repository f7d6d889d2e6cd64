/*
 * Holds one fixed 128-byte directory record and converts it to and from binary. The layout is a
 * 64-byte UTF-16 name buffer, a ushort name byte length, type and color bytes, left, right and
 * child ids, a 16-byte class id, state bits, two 64-bit times, a start sector, a 32-bit size and a
 * reserved int. The reader constructor and Write use the same field order, so a change to one must
 * be mirrored in the other.
 */
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using System;
using System.IO;
using System.Text;

internal partial class DirectoryEntry2
{
	internal const int EntrySize = 128;

	internal const uint NoStreamId = 4294967295u;

	private const int NameBufferSize = 64;

	private const int ClassIdSize = 16;

	/// <summary>
	/// The bytes after CreationTime: ModifiedTime 8, StartSector 4, size 4 and the reserved int 4.
	/// </summary>
	private const int TrailerSize = 20;

	internal uint ChildId;

	internal Guid ClassId;

	internal long CreationTime;

	internal DirEntryColor Color;

	internal DirEntryType EntryType;

	internal bool IsDirty;

	internal uint LeftSiblingId;

	internal long ModifiedTime;

	internal string Name;

	internal uint RightSiblingId;

	internal uint StartSector;

	internal long StreamSize;

	internal uint StateBits;

	internal DirectoryEntry2()
	{
		EntryType = DirEntryType.Invalid;
		Color = DirEntryColor.Black;
		LeftSiblingId = uint.MaxValue;
		RightSiblingId = uint.MaxValue;
		ChildId = uint.MaxValue;
		ClassId = Guid.Empty;
	}

	internal DirectoryEntry2(string name, bool isStorage, Guid classId) : this()
	{
		Name = name;
		EntryType = (isStorage ? DirEntryType.UserStorage : DirEntryType.UserStream);
		ClassId = classId;
		StartSector = (isStorage ? uint.MaxValue : 0u);
	}

	internal DirectoryEntry2(string name, DirEntryType entryType, long streamSize) : this()
	{
		Name = name;
		EntryType = entryType;
		StreamSize = streamSize;
		StartSector = uint.MaxValue;
	}

	/// <summary>
	/// This constructor does not chain to the parameterless one, so an early return leaves every
	/// unread field at its language default rather than uint.MaxValue or Black.
	/// </summary>
	internal DirectoryEntry2(BinaryReader reader)
	{
		int position = (int)reader.BaseStream.Position;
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
		if (nameLength <= 0)
		{
			Name = null;
		}
		else if (nameLength <= nameBytes.Length)
		{
			// The stored length counts a two-byte terminator, which is cut off here; a length of
			// 22 decodes 20 bytes, which is ten chars.
			Name = Encoding.Unicode.GetString(nameBytes, 0, nameLength - 2);
		}
		else
		{
			throw new InvalidOperationException();
		}
		EntryType = (DirEntryType)reader.ReadByte();
		if (EntryType != DirEntryType.Invalid)
		{
			Color = (DirEntryColor)reader.ReadByte();
			LeftSiblingId = reader.ReadUInt32();
			RightSiblingId = reader.ReadUInt32();
			ChildId = reader.ReadUInt32();
			ClassId = new Guid(reader.ReadBytes(ClassIdSize));
			StateBits = reader.ReadUInt32();
			CreationTime = reader.ReadInt64();
			if (!CommonHelper.CanReadBytes(reader, TrailerSize))
			{
				return;
			}
			ModifiedTime = reader.ReadInt64();
			StartSector = reader.ReadUInt32();
			StreamSize = reader.ReadUInt32();
			reader.ReadInt32();
		}
		else
		{
			// Seeks from the record's start, so the rest of an invalid record is skipped however
			// much was already read.
			reader.BaseStream.Position = (position + EntrySize);
		}
	}

	internal void Write(BinaryWriter writer)
	{
		byte[] buffer = new byte[NameBufferSize];
		int nameLength;
		if (CommonHelper.IsNotNullOrEmpty(Name))
		{
			int key = 1;
			byte[] nameBytes = Encoding.Unicode.GetBytes(Name);
			// The limit is 62 bytes (31 UTF-16 units), so the zeroed terminator still fits in the
			// 64-byte buffer. For example, a ten-char name takes 20 bytes and is written with a
			// length of 22.
			if (nameBytes.Length > 62)
			{
				throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("\u23d7\u2307\u239cₘ\u1818ࠞ\ue4e6菨㍪봬됮ﱰ쩲ᎴᔶﵸꕺﭼⱾࡀ䱂裄Ꭶᵈᱺ⥼怾\u0c00ष\ue847ﭩಫ붭ጯＱ舳曷갹늻⹽덿ͰＲਔԶġȪዬ࡮조署ੴḲᄐ", key), Name));
			}
			Array.Copy(nameBytes, 0, buffer, 0, nameBytes.Length);
			nameLength = nameBytes.Length + 2;
		}
		else
		{
			nameLength = 0;
		}
		writer.Write(buffer);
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
		// Only the low 32 bits of StreamSize are written, which matches the 32-bit read.
		writer.Write((uint)StreamSize);
		writer.Write(0);
	}
}
