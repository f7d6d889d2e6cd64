/// <summary>
/// Reads and writes a drawing record: a header, two type bytes, a 16-byte identifier, option flags,
/// three 32-bit positions, a length-prefixed UTF-16 name and an optional client record. Reading
/// stops after the name unless ValueReader2.HasKnownTag accepts what follows. Writing does not
/// reuse the header that was read; it rebuilds one from CreateDefaultOptions. It also walks a
/// chain: when a client record's Value is itself a ShapeRecord, that record is written next by the
/// same loop.
/// </summary>
internal class ShapeRecord : SerializableBase
{
	private LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype shapeType;

	private LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype secondaryShapeType;

	private long top;

	private ValueReader2 clientRecord;

	private long right;

	private string shapeName;

	private byte[] identifier;

	private DrawingRecordHeader header;

	private long left;

	private int optionFlags;

	private byte[] payload;

	internal LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype ShapeType
	{
		get
		{
			return shapeType;
		}
		set
		{
			shapeType = value;
		}
	}

	internal LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype SecondaryShapeType
	{
		get
		{
			return secondaryShapeType;
		}
		set
		{
			secondaryShapeType = value;
		}
	}

	internal long Top
	{
		get
		{
			return top;
		}
		set
		{
			top = value;
		}
	}

	internal ValueReader2 ClientRecord
	{
		get
		{
			return clientRecord;
		}
		set
		{
			clientRecord = value;
		}
	}

	internal long Right
	{
		get
		{
			return right;
		}
		set
		{
			right = value;
		}
	}

	internal string ShapeName
	{
		get
		{
			return shapeName;
		}
		set
		{
			shapeName = value;
		}
	}

	internal byte[] Identifier
	{
		get
		{
			return identifier;
		}
		set
		{
			identifier = value;
		}
	}

	internal DrawingRecordHeader Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	internal long Left
	{
		get
		{
			return left;
		}
		set
		{
			left = value;
		}
	}

	internal int OptionFlags
	{
		get
		{
			return optionFlags;
		}
		set
		{
			optionFlags = value;
		}
	}

	public byte[] Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	/// <summary>
	/// Gives the base option set for every header that WriteRecords builds, which then replaces the
	/// short with the secondary type and the long with the body length.
	/// </summary>
	public static ValueStore CreateDefaultOptions()
	{
		ValueStore options = new ValueStore();
		options.ReplaceExtraShort(2);
		options.AddShort(0);
		options.AddShort(1);
		options.AddShort(2);
		options.AddShort(3);
		options.AddShort(4);
		options.AddShort(5);
		options.AddShort(6);
		options.AddShort(7);
		options.AddShort(17);
		options.AddShort(18);
		options.ReplaceInt(61447);
		return options;
	}

	protected override void SerializeBody(System.IO.BinaryReader reader)
	{
		// Header must already exist; the constructor supplies one for Read to fill in place.
		Header.Read(reader);
		// The secondary type precedes ShapeType in the stream, and the writer keeps that order.
		SecondaryShapeType = (LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype)BinaryHelper.ReadByteAsShort(reader);
		ShapeType = (LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype)BinaryHelper.ReadByteAsShort(reader);
		Identifier = reader.ReadBytes(16);
		OptionFlags = BinaryHelper.ReadUInt16Value(reader);
		Left = BinaryHelper.ReadUInt32AsLong(reader);
		Top = BinaryHelper.ReadUInt32AsLong(reader);
		Right = BinaryHelper.ReadUInt32AsLong(reader);
		// One byte before the name length and two bytes after it are skipped; the writer emits
		// them as zeros.
		reader.ReadByte();
		short nameLength = BinaryHelper.ReadByteAsShort(reader);
		reader.ReadBytes(2);
		// nameLength is a byte count, so an odd length drops the last half character. The stored
		// name includes its terminating null, which is trimmed from ShapeName.
		ShapeName = System.Text.Encoding.Unicode.GetString(reader.ReadBytes(nameLength)).TrimEnd('\0');
		if (!ValueReader2.HasKnownTag(reader))
		{
			return;
		}
		ClientRecord = new ValueReader2();
		ClientRecord.Read(reader);
	}

	private void WriteRecords(System.IO.BinaryWriter writer)
	{
		ShapeRecord record = this;
		while (record != null)
		{
			short nameLength = 0;
			byte[] nameBytes = null;
			// An empty name writes a zero length and no name bytes. "Ab" encodes with its null as
			// (2+1)*2 = 6 bytes.
			if (record.ShapeName.Length > 0)
			{
				nameBytes = System.Text.Encoding.Unicode.GetBytes(record.ShapeName + '\0');
				nameLength = (short)nameBytes.Length;
			}
			ValueStore options = CreateDefaultOptions();
			options.ReplaceShort((short)record.SecondaryShapeType);
			// Body length is the 36 fixed bytes (1+1+16+2+4+4+4+1+1+2) plus the name bytes, so
			// "Ab" gives 42; a following client record is not counted.
			options.ReplaceLong((nameLength + 36));
			record.Header = options.BuildValueRecord();
			record.Header.Write(writer);
			BinaryHelper.WriteByteFromShort(writer, (byte)record.SecondaryShapeType);
			BinaryHelper.WriteByteFromShort(writer, (byte)record.ShapeType);
			writer.Write(record.Identifier);
			BinaryHelper.WriteInt16FromInt(writer, record.OptionFlags);
			BinaryHelper.WriteInt32FromLong(writer, record.Left);
			BinaryHelper.WriteInt32FromLong(writer, record.Top);
			BinaryHelper.WriteInt32FromLong(writer, record.Right);
			writer.Write((byte)0);
			BinaryHelper.WriteByteFromShort(writer, nameLength);
			writer.Write(new byte[2]);
			if (nameLength > 0 && nameBytes != null)
			{
				writer.Write(nameBytes);
			}
			// Without a client record the chain ends after this record.
			if (record.clientRecord == null)
			{
				return;
			}
			// A client record that is not a ShapeRecord is written through its own Write and ends
			// the chain.
			if (!(record.clientRecord.Value is ShapeRecord))
			{
				record.clientRecord.Write(writer);
				return;
			}
			// A nested ShapeRecord is handled by the next pass of the loop, which rebuilds its
			// header and writes its fields directly.
			record = record.clientRecord.Value as ShapeRecord;
		}
	}

	protected override void SerializeBody(System.IO.BinaryWriter writer)
	{
		WriteRecords(writer);
	}

	/// <summary>
	/// The empty name and new header let WriteRecords read ShapeName.Length and let Read fill
	/// Header without further setup.
	/// </summary>
	public ShapeRecord()
	{
		shapeName = "";
		header = new DrawingRecordHeader();
	}
}
