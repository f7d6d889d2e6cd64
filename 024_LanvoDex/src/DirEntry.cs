/*
 * Represents one 128-byte directory record. The constructors build new storage or stream entries
 * or parse a record from a BinaryReader, and Write serializes every field back in the same order.
 * Sibling and child fields hold the ids of other records, and NoStreamId means there is none.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base.FileSystem;
using System;
using System.IO;
using System.Text;

internal class DirEntry {

	internal const int DirectoryEntrySize = 128;
	/// <summary>
	/// Marks an absent sibling, child or start sector, and is what the parameterless constructor
	/// sets.
	/// </summary>
	internal const uint NoStreamId = 0xffffffff;
	private const int NameBufferSize = 64;
	private const int ClassIdSize = 16;
	private const int TrailingFieldsSize = 20;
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
	internal long Size;
	internal uint StateBits;

	internal DirEntry() {
		this.EntryType = DirEntryType.Invalid;
		this.Color = DirEntryColor.Black;
		this.LeftSiblingId = 0xffffffff;
		this.RightSiblingId = 0xffffffff;
		this.ChildId = 0xffffffff;
		this.ClassId = Guid.Empty;
	}

	internal DirEntry(string name, bool isRoot, Guid classId) : this() {
		this.Name = name;
		this.EntryType = isRoot ? DirEntryType.Root : DirEntryType.Storage;
		this.ClassId = classId;
		// A root gets no start sector, while any other storage gets sector zero.
		this.StartSector = isRoot ? 0xffffffff : 0u;
	}

	internal DirEntry(string name, DirEntryType entryType, long size) : this() {
		this.Name = name;
		this.EntryType = entryType;
		this.Size = size;
		this.StartSector = 0xffffffff;
	}

	/// <summary>
	/// This constructor does not chain to the parameterless one, so an early return leaves the ids
	/// at zero rather than NoStreamId.
	/// </summary>
	internal DirEntry(BinaryReader reader) {
		int start = (int) reader.BaseStream.Position;
		byte[] nameBytes = reader.ReadBytes(64);
		if(nameBytes.Length < 64)
			return;
		// This is the byte length of the UTF-16 name including its two-byte terminator, and a
		// length over 64 abandons parsing.
		int nameLength = reader.ReadUInt16();
		if(nameLength > 64)
			return;
		if(nameLength <= 0) {
			this.Name = null;
		} else {
			if(nameLength > nameBytes.Length)
				throw new InvalidOperationException(PdfNamedAction.b("ኮ崰琲礴", 3));
			// Drops the terminator: "Root Entry" stores 22, so 20 bytes, or ten characters, are
			// decoded.
			this.Name = Encoding.Unicode.GetString(nameBytes, 0, nameLength - 2);
		}
		this.EntryType = (DirEntryType) reader.ReadByte();
		if(this.EntryType == DirEntryType.Invalid) {
			// Skips the rest of an unused record so the reader lands on the next one.
			reader.BaseStream.Position = (long) (start + 128);
			return;
		}
		this.Color = (DirEntryColor) reader.ReadByte();
		this.LeftSiblingId = reader.ReadUInt32();
		this.RightSiblingId = reader.ReadUInt32();
		this.ChildId = reader.ReadUInt32();
		this.ClassId = new Guid(reader.ReadBytes(16));
		this.StateBits = reader.ReadUInt32();
		this.CreationTime = reader.ReadInt64();
		// The fields read so far take 108 bytes. The last 20 are read only when they are present,
		// and otherwise they keep their defaults.
		if(GeneralUtils.CanRead(reader, 20)) {
			this.ModifiedTime = reader.ReadInt64();
			this.StartSector = reader.ReadUInt32();
			this.Size = reader.ReadUInt32();
			reader.ReadInt32();
		}
	}

	internal void Write(BinaryWriter writer) {
		byte[] nameBuffer = new byte[64];
		int nameLength;
		if(!GeneralUtils.HasText(this.Name)) {
			nameLength = 0;
		} else {
			byte[] encoded = Encoding.Unicode.GetBytes(this.Name);
			// A limit of 62 bytes, or 31 characters, leaves room for the zero terminator in the
			// 64-byte buffer.
			if(encoded.Length > 62)
				throw new InvalidOperationException(string.Format(PdfNamedAction.b("怆缂䀥⤧೩䠫ね⠯鄱蠳图┵愷甹漻㖽붿㺁", 14), this.Name));
			Array.Copy(encoded, 0, nameBuffer, 0, encoded.Length);
			nameLength = encoded.Length + 2;
		}
		writer.Write(nameBuffer);
		writer.Write((ushort) nameLength);
		writer.Write((byte) this.EntryType);
		writer.Write((byte) this.Color);
		writer.Write(this.LeftSiblingId);
		writer.Write(this.RightSiblingId);
		writer.Write(this.ChildId);
		writer.Write(this.ClassId.ToByteArray());
		writer.Write(this.StateBits);
		writer.Write(this.CreationTime);
		writer.Write(this.ModifiedTime);
		writer.Write(this.StartSector);
		// Size is truncated to 32 bits, matching what the reader reads.
		writer.Write((uint) this.Size);
		// A zero int fills the reserved four bytes, which makes the record exactly 128 bytes.
		writer.Write(0);
	}
}
