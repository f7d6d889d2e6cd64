/*
 * Reads and writes one drawing shape record in a binary stream: a header, group and shape type
 * codes, a 16-byte data block, flags, three position values, a length-prefixed UTF-16 name, and an
 * optional nested ShapeContainer. ReadRecord reads these fields in stream order and reads a Parent
 * container when ShapeContainer.vnc reports that one follows. WriteRecord hands off to WriteChain,
 * which writes this record and then follows Parent links. It writes each further ShapeRecord those
 * links yield and writes the final container itself.
 */
using System.IO;
using System.Text;

internal class ShapeRecord : RecordBase
{
	private LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype shapeType;

	private LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype groupType;

	private long top;

	private ShapeContainer parent;

	private long right;

	private string name;

	private byte[] data;

	private RecordHeader2 header;

	private long left;

	private int flags;

	private byte[] payload;

	internal LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype ShapeType
	{
		get { return shapeType; }
		set { shapeType = value; }
	}

	internal LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype GroupType
	{
		get { return groupType; }
		set { groupType = value; }
	}

	internal long Top
	{
		get { return top; }
		set { top = value; }
	}

	internal ShapeContainer Parent
	{
		get { return parent; }
		set { parent = value; }
	}

	internal long Right
	{
		get { return right; }
		set { right = value; }
	}

	internal string Name
	{
		get { return name; }
		set { name = value; }
	}

	internal byte[] Data
	{
		get { return data; }
		set { data = value; }
	}

	internal RecordHeader2 Header
	{
		get { return header; }
		set { header = value; }
	}

	internal long Left
	{
		get { return left; }
		set { left = value; }
	}

	internal int Flags
	{
		get { return flags; }
		set { flags = value; }
	}

	public byte[] Payload
	{
		get { return payload; }
		set { payload = value; }
	}

	/// <summary>
	/// Returns a new ChunkHeader with a fixed set of calls applied; WriteChain starts every
	/// record's header from it and then sets the group type and length.
	/// </summary>
	public static ChunkHeader CreateDefault()
	{
		ChunkHeader chunkHeader = new ChunkHeader();
		chunkHeader.vmf(2);
		chunkHeader.vmc((short)0);
		chunkHeader.vmc((short)1);
		chunkHeader.vmc((short)2);
		chunkHeader.vmc((short)3);
		chunkHeader.vmc((short)4);
		chunkHeader.vmc((short)5);
		chunkHeader.vmc((short)6);
		chunkHeader.vmc((short)7);
		chunkHeader.vmc((short)0x11);
		chunkHeader.vmc((short)0x12);
		chunkHeader.vmd(0xeff7);
		return chunkHeader;
	}

	protected override void ReadRecord(BinaryReader reader)
	{
		Header.__n5feceb66ffc86f38d952786c(reader);
		GroupType = (LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype)BinaryHelper.hyf(reader);
		ShapeType = (LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype)BinaryHelper.hyf(reader);
		// The 16-byte block is kept as raw bytes and written back unchanged by WriteChain.
		Data = reader.ReadBytes(16);
		Flags = BinaryHelper.hyh(reader);
		Left = BinaryHelper.hyg(reader);
		Top = BinaryHelper.hyg(reader);
		Right = BinaryHelper.hyg(reader);
		// This byte and the two bytes after the name length are skipped, and WriteChain writes
		// zeros in their place, so their read values are not kept.
		reader.ReadByte();
		short nameLength = BinaryHelper.hyf(reader);
		reader.ReadBytes(2);
		// The name length is in bytes, not characters, and includes any trailing null written by
		// WriteChain, which is trimmed from Name.
		Name = Encoding.Unicode.GetString(reader.ReadBytes(nameLength)).TrimEnd('\0');
		// When vnc reports no container, Parent stays null and WriteChain ends the chain after
		// this record.
		if (ShapeContainer.vnc(reader))
		{
			Parent = new ShapeContainer();
			Parent.__n5feceb66ffc86f38d952786c(reader);
		}
	}

	private void WriteChain(BinaryWriter writer)
	{
		ShapeRecord record = this;
		while (record != null)
		{
			short nameLength = 0;
			byte[] nameBytes = null;
			// An empty Name gives length 0 and no name bytes. Otherwise a null terminator is
			// appended, so "Ab" becomes 6 bytes and the header length becomes 6 + 36 = 42.
			if (record.Name.Length > 0)
			{
				nameBytes = Encoding.Unicode.GetBytes(string.Concat(record.Name, '\0'));
				nameLength = (short)nameBytes.Length;
			}
			ChunkHeader chunkHeader = CreateDefault();
			chunkHeader.vmd((short)record.GroupType);
			chunkHeader.vmc((long)(nameLength + 36));
			record.Header = chunkHeader.vmd();
			record.Header.__n06de973bb45531d52cdbd483(writer);
			// Both type codes are cut to their low byte before being written as shorts.
			BinaryHelper.hyf(writer, (short)(byte)record.GroupType);
			BinaryHelper.hyf(writer, (short)(byte)record.ShapeType);
			writer.Write(record.Data);
			BinaryHelper.hyf(writer, record.Flags);
			BinaryHelper.hyf(writer, record.Left);
			BinaryHelper.hyf(writer, record.Top);
			BinaryHelper.hyf(writer, record.Right);
			writer.Write((byte)0);
			BinaryHelper.hyf(writer, nameLength);
			writer.Write(new byte[2]);
			if (nameLength > 0 && nameBytes != null)
			{
				writer.Write(nameBytes);
			}
			if (record.Parent == null)
			{
				return;
			}
			// A ShapeRecord returned by vlw is written on the next loop pass instead of the
			// container; any other result means the container itself is written and the chain
			// ends.
			object next = record.Parent.vlw();
			ShapeRecord nextRecord = next as ShapeRecord;
			if (nextRecord == null)
			{
				record.Parent.__n06de973bb45531d52cdbd483(writer);
				return;
			}
			record = nextRecord;
		}
	}

	protected override void WriteRecord(BinaryWriter writer)
	{
		WriteChain(writer);
	}

	public ShapeRecord()
	{
		// Name starts empty so that WriteChain's Name.Length check works on a new record;
		// WriteChain replaces the header object when writing.
		name = "";
		header = new RecordHeader2();
	}
}
