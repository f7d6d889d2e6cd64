/*
 * Reads and writes one 128-byte directory record. The byte-array constructor parses the fields at
 * fixed offsets from a buffer. The name/type constructor builds a fresh entry in memory. Write
 * emits the same layout to a stream, so a parsed entry can be written back. LeftSibling,
 * RightSibling and Child hold integer positions in the entry list, with -1 meaning no link.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.IO;
using System.Text;

internal class DirectoryEntry
{
	/// <summary>
	/// Stored as the single byte at offset 66 of the record; an Invalid entry marks a slot that
	/// DirectoryEntryList.FindFreeSlot may reuse.
	/// </summary>
	internal enum EntryType : int
	{
		Invalid = 0,
		Storage = 1,
		Stream = 2,
		LockBytes = 3,
		Property = 4,
		Root = 5
	}

	/// <summary>
	/// Layout: name 0–63, name length 64, type 66, color 67, left 68, right 72, child 76, class id
	/// 80, state 96, two 8-byte times 100 and 108, start sector 116, size 120, high size 124,
	/// ending at 128.
	/// </summary>
	public const int RecordSize = 128;

	/// <summary>
	/// The name occupies this many bytes, UTF-16 with a terminator; Write skips any unused space
	/// after it by seeking.
	/// </summary>
	private const int NameFieldSize = 64;

	private string name;

	private EntryType type;

	private byte color = 1;

	private int leftSibling = -1;

	private int rightSibling = -1;

	private int child = -1;

	private Guid classId;

	private int stateBits;

	private DateTime createdTime;

	private DateTime modifiedTime;

	/// <summary>
	/// Defaults to -2 for an entry built in memory; the byte constructor overwrites it from offset
	/// 116.
	/// </summary>
	private int startSector = -2;

	private uint size;

	private int sizeHigh;

	public int ExtraId = -1;

	public int ExtraKey = -1;

	/// <summary>
	/// Position of this entry in the directory list; DirectoryEntryList.InsertEntry updates it when
	/// it reuses a slot.
	/// </summary>
	private int index;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public EntryType Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	public byte Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	public int LeftSibling
	{
		get
		{
			return leftSibling;
		}
		set
		{
			leftSibling = value;
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
		internal set
		{
			index = value;
		}
	}

	public int RightSibling
	{
		get
		{
			return rightSibling;
		}
		set
		{
			rightSibling = value;
		}
	}

	public int Child
	{
		get
		{
			return child;
		}
		set
		{
			child = value;
		}
	}

	public Guid ClassId
	{
		get
		{
			return classId;
		}
		set
		{
			classId = value;
		}
	}

	public int StateBits
	{
		get
		{
			return stateBits;
		}
		set
		{
			stateBits = value;
		}
	}

	public DateTime ModifiedTime
	{
		get
		{
			return modifiedTime;
		}
		set
		{
			modifiedTime = value;
		}
	}

	public DateTime CreatedTime
	{
		get
		{
			return createdTime;
		}
		set
		{
			createdTime = value;
		}
	}

	public int StartSector
	{
		get
		{
			return startSector;
		}
		set
		{
			startSector = value;
		}
	}

	public uint Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	public int SizeHigh
	{
		get
		{
			return sizeHigh;
		}
		set
		{
		}
	}

	public DirectoryEntry(string name, EntryType type, int index)
	{
		this.name = name;
		this.type = type;
		this.index = index;
		// Both times get the same DateTime.Now value.
		modifiedTime = (createdTime = DateTime.Now);
	}

	public DirectoryEntry(byte[] data, int offset, int index)
	{
		if (data == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 19));
		}
		// Checks only where the record starts; the reads below assume a full 128 bytes remain
		// after offset.
		if (offset < 0 || offset >= data.Length)
		{
			throw new ArgumentOutOfRangeException(CellsColor.b("", 19));
		}
		this.index = index;
		// The stored length is a byte count that includes the terminator, e.g. "Root" is stored as
		// 10 (four 2-byte chars plus a 2-byte null).
		int num = BitConverter.ToUInt16(data, offset + 64);
		name = Encoding.Unicode.GetString(data, offset, num);
		num = name.Length;
		// Decoding 10 bytes gives "Root\0"; only one trailing null is removed, leaving "Root".
		if (num > 0 && name[num - 1] == '\0')
		{
			name = name.Substring(0, num - 1);
		}
		offset += 66;
		type = (EntryType)data[offset];
		offset++;
		color = data[offset];
		offset++;
		leftSibling = BitConverter.ToInt32(data, offset);
		offset += 4;
		rightSibling = BitConverter.ToInt32(data, offset);
		offset += 4;
		child = BitConverter.ToInt32(data, offset);
		offset += 4;
		byte[] array = new byte[16];
		Buffer.BlockCopy(data, offset, array, 0, 16);
		// The class id is built from a copy of the 16 bytes at offset 80.
		classId = new Guid(array);
		offset += 16;
		stateBits = BitConverter.ToInt32(data, offset);
		offset += 4;
		long fileTime = BitConverter.ToInt64(data, offset);
		createdTime = DateTime.FromFileTime(fileTime);
		offset += 8;
		fileTime = BitConverter.ToInt64(data, offset);
		modifiedTime = DateTime.FromFileTime(fileTime);
		offset += 8;
		startSector = BitConverter.ToInt32(data, offset);
		offset += 4;
		size = BitConverter.ToUInt32(data, offset);
		offset += 4;
		sizeHigh = BitConverter.ToInt32(data, offset);
		offset += 4;
	}

	public void Write(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 8));
		}
		// The start position anchors the seek to the length field, which sits at a fixed 64 bytes
		// after it.
		long value = stream.Position;
		if (type == EntryType.Invalid)
		{
			// An unused slot is written with all three links set to -1, whatever they held before.
			child = (rightSibling = (leftSibling = -1));
		}
		byte[] array = Encoding.Unicode.GetBytes(name);
		stream.Write(array, 0, array.Length);
		stream.WriteByte(0);
		stream.WriteByte(0);
		// The seek skips the rest of the name area rather than writing padding bytes.
		stream.Position = value + 64;
		// Byte count plus the 2-byte terminator, matching what the parser reads back at offset 64.
		array = BitConverter.GetBytes((ushort)(array.Length + 2));
		stream.Write(array, 0, 2);
		stream.WriteByte((byte)type);
		stream.WriteByte(color);
		array = BitConverter.GetBytes(leftSibling);
		stream.Write(array, 0, 4);
		array = BitConverter.GetBytes(rightSibling);
		stream.Write(array, 0, 4);
		array = BitConverter.GetBytes(child);
		stream.Write(array, 0, 4);
		// A root entry with no class id gets a fixed default before being written; the field
		// itself is updated too.
		if (Type == EntryType.Root && classId == Guid.Empty)
		{
			classId = new Guid(CellsColor.b("", 8));
		}
		array = classId.ToByteArray();
		stream.Write(array, 0, array.Length);
		array = BitConverter.GetBytes(stateBits);
		stream.Write(array, 0, 4);
		// Both 8-byte time fields are written as zero, not as CreatedTime or ModifiedTime.
		long value2 = 0L;
		array = BitConverter.GetBytes(value2);
		stream.Write(array, 0, array.Length);
		value2 = 0L;
		array = BitConverter.GetBytes(value2);
		stream.Write(array, 0, array.Length);
		array = BitConverter.GetBytes(startSector);
		stream.Write(array, 0, 4);
		array = BitConverter.GetBytes(size);
		stream.Write(array, 0, 4);
		array = BitConverter.GetBytes(sizeHigh);
		stream.Write(array, 0, 4);
	}
}
