/*
 * Wraps a PropertyValue behind a marker byte of 2 and a Value header. The header is read first so
 * the PropertyValue can be built from it before it reads its own body.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ValueRecord : RecordBase
{
	private long value;
	private PropertyValue inner;

	internal long Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}

	internal PropertyValue Inner
	{
		get
		{
			return inner;
		}
		set
		{
			inner = value;
		}
	}

	public ValueRecord()
	{
		inner = new PropertyValue();
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		int messageKey = 19;
		// Any other marker byte aborts the read with an exception.
		if (2 != reader.ReadByte())
		{
			throw new Exception(PdfNamedAction.b("", messageKey));
		}
		Value = BinaryHelper.hnv(reader);
		Inner = new PropertyValue(Value);
		Inner.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		int messageKey = 3;
		if (Inner == null)
		{
			throw new Exception(PdfNamedAction.b("", messageKey));
		}
		writer.Write((byte)2);
		BinaryHelper.hnu(writer, Value);
		Inner.__n353767b239099863e13ca954(writer);
	}
}
