/*
 * Reads and writes a block made of the one-byte tag 0x18 followed by six PackedFlagsRecord parts
 * in a fixed order. The getters Prefix, Header, Body, Footer, Suffix and Trailer return the first
 * through sixth parts. Setters with the same names assign other slots, as noted on each one.
 */
using System;
using System.IO;
using LanvoDex.Actions;

class RecordBlock
	:SerializableBase
{
	#region Statics

	#endregion

	#region Fields

	private PackedFlagsRecord first;
	private PackedFlagsRecord second;
	private PackedFlagsRecord third;
	private PackedFlagsRecord fourth;
	private PackedFlagsRecord fifth;
	private PackedFlagsRecord sixth;

	#endregion

	#region Properties

	internal PackedFlagsRecord Prefix()
	{
		return this.first;
	}

	/// <summary>
	/// Sets the first part, which Prefix() returns and which is written first.
	/// </summary>
	internal void Trailer(PackedFlagsRecord value)
	{
		this.first = value;
	}

	internal PackedFlagsRecord Header()
	{
		return this.second;
	}

	internal void Header(PackedFlagsRecord value)
	{
		this.second = value;
	}

	internal PackedFlagsRecord Body()
	{
		return this.third;
	}

	/// <summary>
	/// Sets the third part, returned by Body().
	/// </summary>
	internal void Footer(PackedFlagsRecord value)
	{
		this.third = value;
	}

	internal PackedFlagsRecord Footer()
	{
		return this.fourth;
	}

	/// <summary>
	/// Sets the fourth part, returned by Footer().
	/// </summary>
	internal void Prefix(PackedFlagsRecord value)
	{
		this.fourth = value;
	}

	internal PackedFlagsRecord Suffix()
	{
		return this.fifth;
	}

	/// <summary>
	/// Sets the fifth part, returned by Suffix().
	/// </summary>
	internal void Body(PackedFlagsRecord value)
	{
		this.fifth = value;
	}

	internal PackedFlagsRecord Trailer()
	{
		return this.sixth;
	}

	/// <summary>
	/// Sets the sixth part, returned by Trailer().
	/// </summary>
	internal void Suffix(PackedFlagsRecord value)
	{
		this.sixth = value;
	}

	#endregion

	#region Constructors

	/// <summary>
	/// All six parts exist from construction, so Read and Write can call into each one without null
	/// checks unless a setter later stores null.
	/// </summary>
	public RecordBlock()
	{
		first = new PackedFlagsRecord();
		second = new PackedFlagsRecord();
		third = new PackedFlagsRecord();
		fourth = new PackedFlagsRecord();
		fifth = new PackedFlagsRecord();
		sixth = new PackedFlagsRecord();
	}

	#endregion

	#region Methods

	protected override void Deserialize(BinaryReader reader)
	{
		// A first byte other than 0x18 throws before any part is read.
		if (BinaryHelper.ReadByteAsShort(reader) != 0x18)
		{
			throw new Exception(PdfNamedAction.b("\x01cb6d\x01da90\x03d20c1\x7fc14f3\u05a13c0\x3d2c\u06bc36b9", 0x1));
		}
		this.Prefix().Read(reader);
		this.Header().Read(reader);
		this.Body().Read(reader);
		this.Footer().Read(reader);
		this.Suffix().Read(reader);
		this.Trailer().Read(reader);
	}

	protected override void Serialize(BinaryWriter writer)
	{
		BinaryHelper.WriteByteFromShort(writer, (short)0x18);
		this.Prefix().Write(writer);
		this.Header().Write(writer);
		this.Body().Write(writer);
		this.Footer().Write(writer);
		this.Suffix().Write(writer);
		this.Trailer().Write(writer);
	}

	#endregion
}
