/*
 * Holds a name and three integers, each starting at 1, and writes all four to a stream through an
 * EncryptionInfo writer.
 */
using System;
using System.IO;
using WelriTec;

[CLSCompliant(false)]
internal class ShapeRecord
{
	private string name;

	private int firstValue;

	private int secondValue;

	private int thirdValue;

	private EncryptionInfo encryptionInfo;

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

	internal int FirstValue
	{
		get
		{
			return firstValue;
		}
		set
		{
			firstValue = value;
		}
	}

	internal int SecondValue
	{
		get
		{
			return secondValue;
		}
		set
		{
			secondValue = value;
		}
	}

	internal int ThirdValue
	{
		get
		{
			return thirdValue;
		}
		set
		{
			thirdValue = value;
		}
	}

	internal ShapeRecord()
	{
		name = BookmarkStart.DecryptString("", 13);
		firstValue = 1;
		secondValue = 1;
		thirdValue = 1;
		encryptionInfo = new EncryptionInfo();
	}

	/// <summary>
	/// Writes the name first and then FirstValue, SecondValue and ThirdValue in that order, so
	/// anything that reads the stream back must use the same sequence.
	/// </summary>
	internal void Serialize(Stream stream)
	{
		encryptionInfo.Write(stream, name);
		encryptionInfo.Write(stream, firstValue);
		encryptionInfo.Write(stream, secondValue);
		encryptionInfo.Write(stream, thirdValue);
	}
}
