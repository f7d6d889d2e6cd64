/*
 * Holds a size, a count byte and two option bytes with reserved zero padding. Reading sizes the
 * Elements array from the count but leaves the actual elements to other code.
 */
using System.IO;

internal class ElementHeader:
	BinaryRecord
{
	private int _ikey;
	private byte _bFormat;
	private byte _options1;
	private byte _options2;
	public ShapeInfoRecord [] Elements;

	public int Size()
	{
		return _ikey;
	}

	public void Size(int input)
	{
		_ikey=input;
	}

	public byte ElementCount()
	{
		return _bFormat;
	}

	public void ElementCount(byte input)
	{
		_bFormat = input;
	}

	public ShapeInfoRecord [] ElementList()
	{
		return Elements;
	}

	public void ElementList(ShapeInfoRecord[] input)
	{
		Elements=input;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		_ikey=reader.ReadInt32();
		reader.ReadBytes(8);
		_bFormat=reader.ReadByte();
		_options1=reader.ReadByte();
		_options2=reader.ReadByte();
		// Gets ElementCount slots, all null, and nothing here fills them.
		Elements = new ShapeInfoRecord[_bFormat];
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(_ikey);
		writer.Write((int)0);
		writer.Write((int)0);
		// Written as stored rather than derived from the length of Elements, so the caller keeps
		// the two in step.
		writer.Write(_bFormat);
		writer.Write(_options1);
		writer.Write(_options2);
		writer.Write((byte)0);
	}
}
