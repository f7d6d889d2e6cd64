/*
 * Holds a storage header made of one string and three 32-bit integers. The stream constructor
 * reads them in a fixed order, and Write writes them back in that same order. The parameterless
 * constructor keeps the field defaults of 16, 0 and 4, with a null label.
 */
using System;
using System.IO;

internal class StorageHeader
{
	private string label;

	private int firstValue = 16;

	private int secondValue;

	private int thirdValue = 4;

	public StorageHeader()
	{
	}

	public StorageHeader(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(SR.stream);
		}
		// One 4-byte buffer is reused for each of the three integer reads that follow the label.
		byte[] arr = new byte[4];
		this.label = BinaryIo.ReadString(stream);
		this.firstValue = BinaryIo.ReadInt32(stream, arr);
		this.secondValue = BinaryIo.ReadInt32(stream, arr);
		this.thirdValue = BinaryIo.ReadInt32(stream, arr);
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		this.label = value;
	}

	public int GetFirstValue()
	{
		return this.firstValue;
	}

	public void SetFirstValue(int value)
	{
		this.firstValue = value;
	}

	public int GetSecondValue()
	{
		return this.secondValue;
	}

	public int GetThirdValue()
	{
		return this.thirdValue;
	}

	public void Write(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(SR.stream);
		}
		// The field order must match the reading constructor, or a header written here would read
		// back with its values in the wrong fields.
		BinaryIo.WriteString(stream, this.label);
		BinaryIo.WriteInt32(stream, this.firstValue);
		BinaryIo.WriteInt32(stream, this.secondValue);
		BinaryIo.WriteInt32(stream, this.thirdValue);
	}
}
