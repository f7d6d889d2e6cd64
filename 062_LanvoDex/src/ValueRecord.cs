/*
 * Serializes an unsigned index followed by an AttributeRecord, and passes the index to the
 * attribute on read.
 */
using System;
using System.IO;

internal class ValueRecord:
	BinaryRecord
{
	private AttributeRecord _text = new AttributeRecord();
	private ushort _seriesIndex;

	public AttributeRecord Attribute()
	{
		return _text;
	}

	public void Attribute(AttributeRecord text)
	{
		_text = text;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		_seriesIndex = reader.ReadUInt16();
		// The attribute receives the index before it reads. Only reading sets the index, so a new
		// record writes 0.
		_text.SetIndex(_seriesIndex);
		_text.ReadFrom(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(_seriesIndex);
		_text.WriteTo(writer);
	}
}
