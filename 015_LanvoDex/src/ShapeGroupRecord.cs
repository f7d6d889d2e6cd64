/// <summary>
/// Reads and writes a fixed-layout binary record through the two SerializeBody overloads. The
/// layout is a 32-bit count, a 32-bit identifier, nine 16-bit values, a flag byte and one trailing
/// byte. Reading decodes three flag bits into booleans and sizes Children from bit 0, and writing
/// emits the fields in the same order.
/// </summary>
internal class ShapeGroupRecord : SerializableBase
{
	private int childCount;

	private uint shapeId;

	private short[] properties;

	private bool isContainer;

	private bool flagBit2;

	private bool isHidden;

	private byte trailingByte;

	private ContainerRecord2[] children;

	public ContainerRecord2[] Children
	{
		get
		{
			return children;
		}
	}

	public int ChildCount
	{
		get
		{
			return childCount;
		}
		set
		{
			childCount = value;
		}
	}

	public uint ShapeId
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

	public short[] Properties
	{
		get
		{
			return properties;
		}
		set
		{
			properties = value;
		}
	}

	public bool IsContainer
	{
		get
		{
			return isContainer;
		}
		set
		{
			isContainer = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	protected override void SerializeBody(System.IO.BinaryReader reader)
	{
		childCount = reader.ReadInt32();
		shapeId = reader.ReadUInt32();
		// Reading always takes nine values, so the body is 4+4+18+1+1 = 28 bytes.
		properties = new short[9];
		for (int i = 0; i < properties.Length; i++)
		{
			properties[i] = reader.ReadInt16();
		}
		byte flags = reader.ReadByte();
		isContainer = (flags & 1) == 1;
		// Children only gets empty slots here: one when bit 0 is set, nine otherwise.
		if (isContainer)
		{
			children = new ContainerRecord2[1];
		}
		else
		{
			children = new ContainerRecord2[9];
		}
		flagBit2 = (flags & 4) == 4;
		isHidden = (flags & 0x10) == 16;
		trailingByte = reader.ReadByte();
	}

	protected override void SerializeBody(System.IO.BinaryWriter writer)
	{
		writer.Write(childCount);
		writer.Write(shapeId);
		// Every element of Properties is written, so the reader's fixed nine-value layout holds
		// only while the array keeps nine entries.
		short[] array = properties;
		for (int i = 0; i < array.Length; i++)
		{
			short value = array[i];
			writer.Write(value);
		}
		// Only bits 0, 2 and 4 are rebuilt, so any other bits of the byte that was read come back
		// as zero. For example, a hidden container gives 1|16 = 17.
		writer.Write((byte)((isContainer ? 1 : 0) | (flagBit2 ? 4 : 0) | (isHidden ? 16 : 0)));
		writer.Write(trailingByte);
	}
}
