/*
 * Serializes an id, a code, a coordinates record and a picture record, with fixed reserved gaps
 * that are skipped when reading and zero-filled when writing.
 */
using System.IO;

internal class FixedRecord:
	BinaryRecord
{
	private int _ldPos;
	private short _labelsOptions;
	private CoordinateRecord _dataLabels = new CoordinateRecord();
	private PictureRecord _dataText = new PictureRecord();

	internal int Identifier()
	{
		return _ldPos;
	}

	internal void Identifier(int input)
	{
		_ldPos=input;
	}

	internal short Code()
	{
		return _labelsOptions;
	}

	internal void Code(short input)
	{
		_labelsOptions=input;
	}

	internal CoordinateRecord Coordinates()
	{
		return _dataLabels;
	}

	internal void Coordinates(CoordinateRecord input)
	{
		_dataLabels=input;
	}

	internal PictureRecord Extension()
	{
		return _dataText;
	}

	internal void Extension(PictureRecord value)
	{
		_dataText=value;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		Identifier(reader.ReadInt32());
		Code(reader.ReadInt16());
		Coordinates().ReadFrom(reader);
		// These 14 bytes and the trailing short are thrown away on read and written back as zeros,
		// so their contents don't round-trip.
		reader.ReadBytes(14);
		Extension().ReadFrom(reader);
		reader.ReadInt16();
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		writer.Write(Identifier());
		writer.Write(Code());
		Coordinates().WriteTo(writer);
		writer.Write(new byte[14]);
		Extension().WriteTo(writer);
		writer.Write((short)0);
	}
}
