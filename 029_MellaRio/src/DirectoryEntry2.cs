/*
 * Holds one fixed 128-byte directory record of a sector-based container: name, entry type, tree
 * color, sibling and child links, class id, timestamps, first sector and size. An entry is either
 * built in memory through the constructors or parsed from a reader positioned at a record. Write
 * emits the same 128-byte layout, and uint.MaxValue marks a link or sector that points nowhere.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class DirectoryEntry2
{
	internal const int EntrySize = 128;

	internal const uint NoStream = uint.MaxValue;

	private const int NameBufferLength = 64;

	private const int ClsidLength = 16;

	internal string Name;

	internal EntryType Type;

	internal NodeColor2 Color;

	internal uint LeftSibling;

	internal uint RightSibling;

	internal uint Child;

	internal Guid Clsid;

	internal uint StateBits;

	internal long CreationTime;

	internal long ModifiedTime;

	internal uint StartSector;

	internal long Size;

	internal bool Handled;

	/// <summary>
	/// A new entry starts empty with all three links set to the no-stream value.
	/// </summary>
	internal DirectoryEntry2()
	{
		this.Type = EntryType.Empty;
		this.Color = NodeColor2.Black;
		this.LeftSibling = uint.MaxValue;
		this.RightSibling = uint.MaxValue;
		this.Child = uint.MaxValue;
		this.Clsid = Guid.Empty;
	}

	internal DirectoryEntry2(string name, bool isRoot, Guid clsid) : this()
	{
		this.Name = name;
		this.Type = (isRoot ? EntryType.Root : EntryType.Storage);
		this.Clsid = clsid;
		this.StartSector = (isRoot ? uint.MaxValue : 0u);
	}

	internal DirectoryEntry2(string name, EntryType type, long size) : this()
	{
		this.Name = name;
		this.Type = type;
		this.Size = size;
		this.StartSector = uint.MaxValue;
	}

	internal DirectoryEntry2(BinaryReader reader)
	{
		int start = (int)reader.BaseStream.Position;
		byte[] nameBytes = reader.ReadBytes(NameBufferLength);
		if (nameBytes.Length < NameBufferLength)
		{
			// When fewer than 64 name bytes remain, every field keeps its zero default, not the
			// defaults of the parameterless constructor.
			return;
		}
		// The stored length counts bytes including a two-byte terminator, so a length of 22
		// decodes the first 20 bytes as ten UTF-16 characters.
		int nameLength = reader.ReadUInt16();
		if (nameLength <= 0)
		{
			this.Name = null;
		}
		else if (nameLength <= nameBytes.Length)
		{
			this.Name = Encoding.Unicode.GetString(nameBytes, 0, nameLength - 2);
		}
		else
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 7));
		}
		this.Type = (EntryType)reader.ReadByte();
		// For an empty entry the remaining fields are not read.
		if (this.Type != EntryType.Empty)
		{
			this.Color = (NodeColor2)reader.ReadByte();
			this.LeftSibling = reader.ReadUInt32();
			this.RightSibling = reader.ReadUInt32();
			this.Child = reader.ReadUInt32();
			this.Clsid = new Guid(reader.ReadBytes(ClsidLength));
			this.StateBits = reader.ReadUInt32();
			this.CreationTime = reader.ReadInt64();
			this.ModifiedTime = reader.ReadInt64();
			this.StartSector = reader.ReadUInt32();
			// Only the low 32 bits of the size are read, and the next four bytes are skipped.
			this.Size = reader.ReadUInt32();
			reader.ReadInt32();
		}
		// Seeking to start + 128 keeps the reader aligned on the next record, however many bytes
		// were consumed above.
		reader.BaseStream.Position = start + EntrySize;
	}

	internal void Write(BinaryWriter writer)
	{
		byte[] nameBuffer = new byte[NameBufferLength];
		int nameLength;
		if (Utilities.HasText(this.Name))
		{
			byte[] nameBytes = Encoding.Unicode.GetBytes(this.Name);
			// A name may take at most 62 bytes (31 UTF-16 characters), so the terminator still
			// fits in the 64-byte buffer, whose unused tail stays zero.
			if (nameBytes.Length > NameBufferLength - 2)
			{
				throw new InvalidOperationException(string.Format(RecordTableEnumerator.b("", 16), this.Name));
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
		writer.Write((byte)this.Type);
		writer.Write((byte)this.Color);
		writer.Write(this.LeftSibling);
		writer.Write(this.RightSibling);
		writer.Write(this.Child);
		writer.Write(this.Clsid.ToByteArray());
		writer.Write(this.StateBits);
		writer.Write(this.CreationTime);
		writer.Write(this.ModifiedTime);
		writer.Write(this.StartSector);
		// Size is cut to 32 bits and four zero bytes follow, bringing the record to exactly 128
		// bytes.
		writer.Write((uint)this.Size);
		writer.Write(0);
	}
}
