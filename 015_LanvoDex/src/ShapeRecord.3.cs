/*
 * Serializes a shape record that follows a record header: two type bytes, a 16-byte identifier,
 * version, reserved, id and anchor values, a name-length byte framed by padding, a UTF-16 name and
 * an optional EmptyBlip. Write does not reuse the header Read filled; it builds a new one from
 * CreateDefaultHeader.
 */
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
using System;
using System.IO;
using System.Text;

internal class ShapeRecord : RecordBase2
{
	private Msobliptype shapeType;

	private Msobliptype primaryType;

	private long shapeId;

	private EmptyBlip options;

	private long anchor;

	private string name;

	private byte[] guid;

	private RecordHeader header;

	private long reserved;

	private int version;

	private byte[] payload;

	internal Msobliptype ShapeType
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

	internal Msobliptype PrimaryType
	{
		get
		{
			return primaryType;
		}
		set
		{
			primaryType = value;
		}
	}

	internal long ShapeId
	{
		get
		{
			return shapeId;
		}
		set
		{
			shapeId = value;
		}
	}

	internal EmptyBlip Options
	{
		get
		{
			return options;
		}
		set
		{
			options = value;
		}
	}

	internal long Anchor
	{
		get
		{
			return anchor;
		}
		set
		{
			anchor = value;
		}
	}

	internal string Name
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

	internal byte[] Guid
	{
		get
		{
			return guid;
		}
		set
		{
			guid = value;
		}
	}

	internal RecordHeader Header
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

	internal long Reserved
	{
		get
		{
			return reserved;
		}
		set
		{
			reserved = value;
		}
	}

	internal int Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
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
	/// Builds a header template with version 2, type 61447 and instances 0 to 7, 17 and 18 allowed;
	/// Write then sets the instance and length.
	/// </summary>
	public static HeaderRecord2 CreateDefaultHeader()
	{
		HeaderRecord2 obj = new HeaderRecord2();
		obj.SetVersion(2);
		obj.AddAllowedInstance(0);
		obj.AddAllowedInstance(1);
		obj.AddAllowedInstance(2);
		obj.AddAllowedInstance(3);
		obj.AddAllowedInstance(4);
		obj.AddAllowedInstance(5);
		obj.AddAllowedInstance(6);
		obj.AddAllowedInstance(7);
		obj.AddAllowedInstance(17);
		obj.AddAllowedInstance(18);
		obj.SetType(61447);
		return obj;
	}

	protected override void Read(BinaryReader A_0)
	{
		// Header must be non-null here, which the constructor ensures.
		Header.ReadFrom(A_0);
		PrimaryType = (Msobliptype)(int)ByteUtils.ReadByte(A_0);
		ShapeType = (Msobliptype)(int)ByteUtils.ReadByte(A_0);
		Guid = A_0.ReadBytes(16);
		Version = ByteUtils.ReadUInt16(A_0);
		Reserved = ByteUtils.ReadUInt32(A_0);
		ShapeId = ByteUtils.ReadUInt32(A_0);
		Anchor = ByteUtils.ReadUInt32(A_0);
		A_0.ReadByte();
		// This byte counts the name's bytes, not its characters, so a two-character name reads 4
		// bytes; trailing NUL characters are then trimmed.
		short num = ByteUtils.ReadByte(A_0);
		A_0.ReadBytes(2);
		Name = Encoding.Unicode.GetString(A_0.ReadBytes(num)).TrimEnd('\0');
		// The EmptyBlip is read only when EmptyBlip.CanRead accepts the remaining stream.
		if (EmptyBlip.CanRead(A_0))
		{
			Options = new EmptyBlip();
			Options.ReadFrom(A_0);
		}
	}

	protected override void Write(BinaryWriter A_0)
	{
		byte[] array = null;
		short num = 0;
		HeaderRecord2 obj;
		// An empty name writes no name bytes and a zero length byte; otherwise a NUL is appended,
		// so "Ab" encodes to 6 bytes.
		if (Name.Length > 0)
		{
			array = Encoding.Unicode.GetBytes(Name + "\0");
			num = (short)array.Length;
		}
		obj = CreateDefaultHeader();
		obj.SetInstance((short)PrimaryType);
		// With a 16-byte Guid, the 36 fixed bytes run from PrimaryType through the two padding
		// bytes, so "Ab" gives 42; Options bytes are not counted.
		obj.SetLength(36 + num);
		Header = obj.ToHeader();
		Header.WriteTo(A_0);
		ByteUtils.WriteByte(A_0, (byte)PrimaryType);
		ByteUtils.WriteByte(A_0, (byte)ShapeType);
		A_0.Write(Guid);
		ByteUtils.WriteUInt16(A_0, Version);
		ByteUtils.WriteUInt32(A_0, Reserved);
		ByteUtils.WriteUInt32(A_0, ShapeId);
		ByteUtils.WriteUInt32(A_0, Anchor);
		A_0.Write((byte)0);
		ByteUtils.WriteByte(A_0, num);
		A_0.Write(new byte[2]);
		if (num > 0 && array != null)
		{
			A_0.Write(array);
		}
		if (Options != null)
		{
			Options.WriteTo(A_0);
		}
	}

	/// <summary>
	/// Name starts empty and a header is allocated so that Read and Write can use both without null
	/// checks.
	/// </summary>
	public ShapeRecord()
	{
		name = "";
		header = new RecordHeader();
	}
}
