/*
 * Stores four 32-bit integers read and written as one 16-byte little-endian block.
 */
using System.IO;


internal class IntQuadRecord : RecordBase
{
	private int firstValue;

	private int secondValue;

	private int thirdValue;

	private int fourthValue;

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

	internal int FourthValue
	{
		get
		{
			return fourthValue;
		}
		set
		{
			fourthValue = value;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		// The stream order is second, fourth, third, first; WriteFields uses the same order, so
		// changing one method without the other would swap values on a round trip.
		SecondValue = reader.ReadInt32();
		FourthValue = reader.ReadInt32();
		ThirdValue = reader.ReadInt32();
		FirstValue = reader.ReadInt32();
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(SecondValue);
		writer.Write(FourthValue);
		writer.Write(ThirdValue);
		writer.Write(FirstValue);
	}

	public IntQuadRecord()
	{
	}
}
