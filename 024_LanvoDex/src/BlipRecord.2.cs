/*
 * Reads and writes one binary record made of client data, two type codes, a 16-byte payload,
 * several numeric fields and a UTF-16 name, which can be followed by a nested BlipContainer.
 * ReadFields takes the fields in a fixed order and attaches a child container when
 * BlipContainer.wfi reports that one follows. WriteFields emits the same layout. Before each
 * record it rebuilds Flags from a default KeyValueSet header. It then moves down through child
 * containers whose content is another BlipRecord, writing each one in turn.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal class BlipRecord : RecordBase
{
	private Msobliptype shapeType;

	private Msobliptype fallbackShapeType;

	private long shapeId;

	private BlipContainer childHeader;

	private long flags;

	private string name;

	private byte[] payload;

	private ClientData clientData;

	private long reserved;

	private int payloadSize;

	private byte[] extraBytes;

	public BlipRecord()
	{
		// Name starts empty, so a fresh record writes a zero length and no name bytes.
		this.name = "";
		this.clientData = new ClientData();
	}

	internal Msobliptype ShapeType
	{
		get
		{
			return this.shapeType;
		}
		set
		{
			this.shapeType = value;
		}
	}

	internal Msobliptype FallbackShapeType
	{
		get
		{
			return this.fallbackShapeType;
		}
		set
		{
			this.fallbackShapeType = value;
		}
	}

	internal long ShapeId
	{
		get
		{
			return this.shapeId;
		}
		set
		{
			this.shapeId = value;
		}
	}

	internal BlipContainer ChildHeader
	{
		get
		{
			return this.childHeader;
		}
		set
		{
			this.childHeader = value;
		}
	}

	internal long Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	internal string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	internal byte[] Payload
	{
		get
		{
			return this.payload;
		}
		set
		{
			this.payload = value;
		}
	}

	internal ClientData ClientData
	{
		get
		{
			return this.clientData;
		}
		set
		{
			this.clientData = value;
		}
	}

	internal long Reserved
	{
		get
		{
			return this.reserved;
		}
		set
		{
			this.reserved = value;
		}
	}

	internal int PayloadSize
	{
		get
		{
			return this.payloadSize;
		}
		set
		{
			this.payloadSize = value;
		}
	}

	public byte[] ExtraBytes
	{
		get
		{
			return this.extraBytes;
		}
		set
		{
			this.extraBytes = value;
		}
	}

	/// <summary>
	/// This is the header template shared by every record written. WriteRecordChain then sets its
	/// short and long parts for each record and turns it into the Flags value through BuildKey.
	/// </summary>
	public static KeyValueSet CreateDefaultHeader()
	{
		KeyValueSet header = new KeyValueSet();
		header.SetAltShort(2);
		header.AddShort(0);
		header.AddShort(1);
		header.AddShort(2);
		header.AddShort(3);
		header.AddShort(4);
		header.AddShort(5);
		header.AddShort(6);
		header.AddShort(7);
		header.AddShort(17);
		header.AddShort(18);
		header.SetInt(61447);
		return header;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		this.ClientData.__n5feceb66ffc86f38d952786c(reader);
		this.FallbackShapeType = (Msobliptype)BinaryHelper.iqn(reader);
		this.ShapeType = (Msobliptype)BinaryHelper.iqn(reader);
		// This asks for 16 bytes, but BinaryReader.ReadBytes returns a shorter array instead of
		// throwing if the stream ends early.
		this.Payload = reader.ReadBytes(16);
		this.PayloadSize = BinaryHelper.iqp(reader);
		this.Reserved = BinaryHelper.iqo(reader);
		this.ShapeId = BinaryHelper.iqo(reader);
		this.Flags = BinaryHelper.iqo(reader);
		// One byte is skipped here and two more after the count. The write side puts zeros in both
		// places, so whatever is read there is discarded.
		reader.ReadByte();
		short count = BinaryHelper.iqn(reader);
		reader.ReadBytes(2);
		// The count is a byte length, not a character count. Trimming removes the NUL terminator
		// that WriteRecordChain appends.
		this.Name = Encoding.Unicode.GetString(reader.ReadBytes((int)count)).TrimEnd('\0');
		if (BlipContainer.wfi(reader))
		{
			this.ChildHeader = new BlipContainer();
			this.ChildHeader.__n5feceb66ffc86f38d952786c(reader);
		}
	}

	private void WriteRecordChain(BinaryWriter writer)
	{
		BlipRecord record = this;
		while (record != null)
		{
			short num = 0;
			byte[] array = null;
			// For Name "ab", the text plus its terminator encodes to 6 UTF-16 bytes, so num is 6
			// and the header long below becomes 42.
			if (record.Name.Length > 0)
			{
				array = Encoding.Unicode.GetBytes(record.Name + '\0');
				num = (short)array.Length;
			}
			KeyValueSet header = BlipRecord.CreateDefaultHeader();
			header.SetShort((short)record.FallbackShapeType);
			header.SetLong(num + 36);
			// Flags is overwritten on the record object itself, so writing replaces any Flags
			// value that was read or set earlier.
			record.Flags = header.BuildKey();
			record.ClientData.__n06de973bb45531d52cdbd483(writer);
			// Each type code is cut to its low byte before it is written as a short.
			BinaryHelper.iqn(writer, (short)(byte)record.FallbackShapeType);
			BinaryHelper.iqn(writer, (short)(byte)record.ShapeType);
			writer.Write(record.Payload);
			BinaryHelper.iqn(writer, record.PayloadSize);
			BinaryHelper.iqn(writer, record.Reserved);
			BinaryHelper.iqn(writer, record.ShapeId);
			BinaryHelper.iqn(writer, record.Flags);
			writer.Write((byte)0);
			BinaryHelper.iqn(writer, num);
			writer.Write(new byte[2]);
			if (num > 0 && array != null)
			{
				writer.Write(array);
			}
			// The chain ends after a record that has no child container.
			if (record.childHeader == null)
			{
				return;
			}
			// When wec() yields a BlipRecord, that record's fields are written next and the
			// container itself is not. Any other content makes the container write itself, and the
			// loop ends.
			if (record.childHeader.wec() is BlipRecord)
			{
				record = record.childHeader.wec() as BlipRecord;
			}
			else
			{
				record.childHeader.__n06de973bb45531d52cdbd483(writer);
				record = null;
			}
		}
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		this.WriteRecordChain(writer);
	}
}
