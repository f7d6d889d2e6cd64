/*
 * Reads and writes a FormatBlock header followed by two long values, Length and Padding. Reading
 * loads the header and calls the virtual Validate before the longs, so an unexpected header stops
 * the read; this Validate wants eqq 0, eqp 61460, eqn 0 and eqo 8.
 */
using System;
using System.IO;
using LanvoDex.Annotations;

internal class StructureRecord : RecordBase2
{
	private FormatBlock header;

	private long length;

	private long padding;

	public FormatBlock Header
	{
		get
		{
			return header;
		}
	}

	public long Length
	{
		get
		{
			return length;
		}
		set
		{
			length = value;
		}
	}

	public long Padding
	{
		get
		{
			return padding;
		}
		set
		{
			padding = value;
		}
	}

	protected virtual void Validate()
	{
		int messageId = 5;
		if (Header.eqq() != 0 || Header.eqp() != 61460 || Header.eqn() != 0 || Header.eqo() != 8L)
		{
			throw new Exception(Pdf3DActivation.b("", messageId));
		}
	}

	protected override void ReadStructure(BinaryReader reader)
	{
		Header.__n5feceb66ffc86f38d952786c(reader);
		Validate();
		Length = BinaryHelper.ddc(reader);
		Padding = BinaryHelper.ddc(reader);
	}

	/// <summary>
	/// Writing does not call Validate, so the header goes out as it stands.
	/// </summary>
	protected override void WriteStructure(BinaryWriter writer)
	{
		Header.__n353767b239099863e13ca954(writer);
		BinaryHelper.ddb(writer, Length);
		BinaryHelper.ddb(writer, Padding);
	}

	public StructureRecord()
	{
		header = new FormatBlock();
	}
}
