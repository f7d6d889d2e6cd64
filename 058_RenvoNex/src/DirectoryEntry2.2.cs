/*
 * Describes one 128-byte directory record of a structured-storage file and moves it to and from
 * binary form. The reading constructor consumes exactly that many bytes, and WriteTo emits the
 * same layout. StreamSet bundles a start node id with two block references that are built from
 * their offsets using a shared encryption mode.
 */
using System;
using System.IO;
using System.Text;

internal class DirectoryEntry2 {
	/// <summary>
	/// Fixed record length: 64 name bytes, 2 length bytes, 2 type/color bytes, 12 id bytes, 16
	/// class bytes, 4 state bytes, 16 time bytes, then 4-byte sector, size and trailing fields.
	/// </summary>
	internal const int EntrySize = 128;
	internal const uint NoValue = 4294967295u;
	private const int NameBufferSize = 64;
	private const int ClassIdSize = 16;

	internal string Name;
	internal ResponseFormat Type;
	internal NodeColor Color;
	internal uint LeftSiblingId;
	internal uint RightSiblingId;
	internal uint ChildId;
	internal Guid ClassId;
	internal uint StateBits;
	internal ulong CreationTime;
	internal ulong ModifiedTime;
	internal uint StartSector;
	internal long StreamSize;
	internal bool IsModified;

	/// <summary>
	/// Every sibling and child link starts at uint.MaxValue, the same value as NoValue, which marks
	/// the link as absent.
	/// </summary>
	internal DirectoryEntry2() {
		Type = ResponseFormat.Empty;
		Color = NodeColor.Black;
		LeftSiblingId = uint.MaxValue;
		RightSiblingId = uint.MaxValue;
		ChildId = uint.MaxValue;
		ClassId = Guid.Empty;
	}

	internal DirectoryEntry2(string name, bool isRoot, Guid classId) : this() {
		Name = name;
		Type = isRoot ? ResponseFormat.Root : ResponseFormat.Storage;
		ClassId = classId;
		// Root records get StartSector uint.MaxValue, while other storage records get zero.
		StartSector = isRoot ? uint.MaxValue : 0u;
	}

	internal DirectoryEntry2(string name, ResponseFormat type, long streamSize) : this() {
		Name = name;
		Type = type;
		StreamSize = streamSize;
		StartSector = uint.MaxValue;
	}

	internal DirectoryEntry2(BinaryReader reader) {
		// Saving the start position lets an empty record jump to the next 128-byte boundary
		// without parsing its remaining fields.
		int start = (int)reader.BaseStream.Position;
		byte[] nameBuffer = reader.ReadBytes(NameBufferSize);
		int nameLength = reader.ReadUInt16();
		// The stored length counts a two-byte terminator, so it is trimmed before decoding. A
		// length of 12 decodes 10 bytes, which is five UTF-16 characters.
		if (nameLength > 0) {
			// A length beyond the 64-byte buffer cannot describe a valid name, so the data is
			// treated as corrupt.
			if (nameLength > nameBuffer.Length) {
				throw new InvalidOperationException("The structured storage seems to be corrupt.");
			}
			Name = Encoding.Unicode.GetString(nameBuffer, 0, nameLength - 2);
		} else {
			Name = null;
		}

		Type = (ResponseFormat)reader.ReadByte();
		if (Type == ResponseFormat.Empty) {
			reader.BaseStream.Position = (start + EntrySize);
			return;
		}

		Color = (NodeColor)reader.ReadByte();
		LeftSiblingId = reader.ReadUInt32();
		RightSiblingId = reader.ReadUInt32();
		ChildId = reader.ReadUInt32();
		ClassId = new Guid(reader.ReadBytes(ClassIdSize));
		StateBits = reader.ReadUInt32();
		CreationTime = reader.ReadUInt64();
		ModifiedTime = reader.ReadUInt64();
		StartSector = reader.ReadUInt32();
		StreamSize = reader.ReadUInt32();
		// Consumes the last four bytes so the reader ends exactly at the record boundary.
		reader.ReadInt32();
	}

	internal void WriteTo(BinaryWriter writer) {
		byte[] nameBuffer = new byte[NameBufferSize];
		int nameLength;
		if (!BinaryHelper.HasText(Name)) {
			nameLength = 0;
		} else {
			byte[] nameBytes = Encoding.Unicode.GetBytes(Name);
			// Two of the 64 bytes are kept for the terminator, so names can take at most 62 bytes,
			// which is 31 UTF-16 characters.
			if (nameBytes.Length > NameBufferSize - 2) {
				throw new InvalidOperationException(string.Format("The name '{0}' is too long for writing to structured storage.", Name));
			}
			Array.Copy(nameBytes, 0, nameBuffer, 0, nameBytes.Length);
			nameLength = nameBytes.Length + 2;
		}

		// Unused bytes of the name buffer stay zero, which also supplies the terminator counted in
		// nameLength.
		writer.Write(nameBuffer);
		writer.Write((ushort)nameLength);
		writer.Write((byte)Type);
		writer.Write((byte)Color);
		writer.Write(LeftSiblingId);
		writer.Write(RightSiblingId);
		writer.Write(ChildId);
		writer.Write(ClassId.ToByteArray());
		writer.Write(StateBits);
		writer.Write(CreationTime);
		writer.Write(ModifiedTime);
		writer.Write(StartSector);
		// Only 32 bits of the size are written, matching the four bytes read for it.
		writer.Write((uint)StreamSize);
		// Writes a 4-byte zero to fill the record to 128 bytes.
		writer.Write(0);
	}
}

internal class StreamSet {
	private readonly NodeId start;
	private readonly BlockReference fat;
	private readonly BlockReference miniFat;

	public StreamSet(uint startId, ulong fatOffset, ulong miniFatOffset, EncryptionMode mode) {
		start = new NodeId(startId);
		fat = new BlockReference(fatOffset, mode);
		miniFat = new BlockReference(miniFatOffset, mode);
	}

	public NodeId Start {
		get { return start; }
	}

	public BlockReference Fat {
		get { return fat; }
	}

	public BlockReference MiniFat {
		get { return miniFat; }
	}
}
