/*
 * Holds four long values and serializes them as one record. On disk they appear in the order
 * fourth, second, third, first rather than declaration order. ReadContent and WriteContent both
 * follow that order, so changing one without the other would swap values on a round trip.
 */
using System.IO;

internal class QuadLongRecord : RecordBase
{
	private long firstValue;

	private long secondValue;

	private long thirdValue;

	private long fourthValue;

	[global::System.Runtime.CompilerServices.SpecialName]
	internal long FirstValue()
	{
		return this.firstValue;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void FirstValue(long value)
	{
		this.firstValue = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal long SecondValue()
	{
		return this.secondValue;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void SecondValue(long value)
	{
		this.secondValue = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal long ThirdValue()
	{
		return this.thirdValue;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void ThirdValue(long value)
	{
		this.thirdValue = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal long FourthValue()
	{
		return this.fourthValue;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void FourthValue(long value)
	{
		this.fourthValue = value;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// Example: a stream holding A, B, C, D in that order gives FourthValue A, SecondValue B,
		// ThirdValue C and FirstValue D.
		this.FourthValue(BinaryHelper.hxq(reader));
		this.SecondValue(BinaryHelper.hxq(reader));
		this.ThirdValue(BinaryHelper.hxq(reader));
		this.FirstValue(BinaryHelper.hxq(reader));
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		// Writes in the same order as ReadContent so values that were read come back out
		// unchanged.
		BinaryHelper.hxp(writer, this.FourthValue());
		BinaryHelper.hxp(writer, this.SecondValue());
		BinaryHelper.hxp(writer, this.ThirdValue());
		BinaryHelper.hxp(writer, this.FirstValue());
	}
}
