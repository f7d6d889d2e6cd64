// Written from its callers (the compound file Spire.CompoundFile.Doc.CompoundFile2, its directory
// CompoundEntryList and IItemsHolder): one 128-byte directory entry of a compound file (MS-CFB 2.6): name, object type,
// colour, sibling and child ids, class id, state bits, creation and modification times, start sector and stream size.
// The object type is DirEntryType (MS-CFB 2.6.1 values).
// Besides, the sector the writer last reached in the entry's chain (CachedSector) and its end offset (CachedExtent).
using System;
using System.IO;
using System.Text;

internal class CompoundEntry
{
	private const int EntrySize = 128;

	private const int NoStream = -1;

	private const int EndOfChain = -2;

	private string name = string.Empty;

	private DirEntryType type;

	private byte color = 1;

	private int leftSiblingId = NoStream;

	private int rightSiblingId = NoStream;

	private int childId = NoStream;

	private Guid classId = Guid.Empty;

	private uint stateBits;

	private long creationTime;

	private long modifiedTime;

	private int startSector = EndOfChain;

	private uint size;

	private int index;

	internal int CachedSector = -1;

	internal int CachedExtent;

	internal CompoundEntry(string name, DirEntryType type, int index)
	{
		this.name = name;
		this.type = type;
		this.index = index;
	}

	internal CompoundEntry(byte[] data, int offset, int index)
	{
		this.index = index;
		int nameLength = BitConverter.ToUInt16(data, offset + 64);
		if (nameLength > 2 && nameLength <= 64)
		{
			name = Encoding.Unicode.GetString(data, offset, nameLength - 2);
		}
		type = (DirEntryType)data[offset + 66];
		color = data[offset + 67];
		leftSiblingId = BitConverter.ToInt32(data, offset + 68);
		rightSiblingId = BitConverter.ToInt32(data, offset + 72);
		childId = BitConverter.ToInt32(data, offset + 76);
		byte[] guid = new byte[16];
		Buffer.BlockCopy(data, offset + 80, guid, 0, 16);
		classId = new Guid(guid);
		stateBits = BitConverter.ToUInt32(data, offset + 96);
		creationTime = BitConverter.ToInt64(data, offset + 100);
		modifiedTime = BitConverter.ToInt64(data, offset + 108);
		startSector = BitConverter.ToInt32(data, offset + 116);
		size = BitConverter.ToUInt32(data, offset + 120);
	}

	internal void SetIndex(int value)
	{
		index = value;
	}

	// CompoundStorage2's names: the entry's index in the directory, its name, object type and tree links.
	internal int Id
	{
		get { return index; }
	}

	internal string Name
	{
		get { return name; }
	}

	internal DirEntryType Type
	{
		get { return type; }
	}

	internal int LeftSiblingId
	{
		get { return leftSiblingId; }
	}

	internal int RightSiblingId
	{
		get { return rightSiblingId; }
	}

	internal int RawChildId
	{
		get { return childId; }
	}

	internal void SetLeftSiblingId(int value)
	{
		leftSiblingId = value;
	}

	internal void SetRightSiblingId(int value)
	{
		rightSiblingId = value;
	}

	internal void SetChildId(int value)
	{
		childId = value;
	}

	internal DirEntryType GetEntryType()
	{
		return type;
	}

	internal void SetEntryType(DirEntryType value)
	{
		type = value;
	}

	internal int StartSector()
	{
		return startSector;
	}

	internal void SetStartSector(int value)
	{
		startSector = value;
	}

	internal uint Size()
	{
		return size;
	}

	internal void SetSize(uint value)
	{
		size = value;
	}

	internal void SetCreationTime(DateTime value)
	{
		creationTime = value.ToFileTime();
	}

	internal void SetModifiedTime(DateTime value)
	{
		modifiedTime = value.ToFileTime();
	}

	internal void Write(Stream stream)
	{
		byte[] data = new byte[EntrySize];
		if (type != DirEntryType.Invalid)
		{
			byte[] nameBytes = Encoding.Unicode.GetBytes(name ?? string.Empty);
			int nameLength = Math.Min(nameBytes.Length, 62);
			Buffer.BlockCopy(nameBytes, 0, data, 0, nameLength);
			BitConverter.GetBytes((ushort)(nameLength + 2)).CopyTo(data, 64);
		}
		data[66] = (byte)type;
		data[67] = color;
		BitConverter.GetBytes(leftSiblingId).CopyTo(data, 68);
		BitConverter.GetBytes(rightSiblingId).CopyTo(data, 72);
		BitConverter.GetBytes(childId).CopyTo(data, 76);
		classId.ToByteArray().CopyTo(data, 80);
		BitConverter.GetBytes(stateBits).CopyTo(data, 96);
		BitConverter.GetBytes(creationTime).CopyTo(data, 100);
		BitConverter.GetBytes(modifiedTime).CopyTo(data, 108);
		BitConverter.GetBytes(startSector).CopyTo(data, 116);
		BitConverter.GetBytes(size).CopyTo(data, 120);
		stream.Write(data, 0, EntrySize);
	}
}
