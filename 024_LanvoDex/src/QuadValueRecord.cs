/*
 * Stores four integers and reads and writes them as 16 bytes, in the order second, fourth, third,
 * first rather than the order of their names. Both methods use the same order, so a record
 * round-trips, and changing the order in only one method would swap the fields on reading.
 */
using System.Runtime.CompilerServices;
using System.IO;

internal partial class QuadValueRecord : ActionBase
{
	[SpecialName]
	internal int GetFirstValue()
	{
		return firstValue;
	}

	[SpecialName]
	internal void SetFirstValue(int value)
	{
		firstValue = value;
	}

	[SpecialName]
	internal int GetSecondValue()
	{
		return secondValue;
	}

	[SpecialName]
	internal void SetSecondValue(int value)
	{
		secondValue = value;
	}

	[SpecialName]
	internal int GetThirdValue()
	{
		return thirdValue;
	}

	[SpecialName]
	internal void SetThirdValue(int value)
	{
		thirdValue = value;
	}

	[SpecialName]
	internal int GetFourthValue()
	{
		return fourthValue;
	}

	[SpecialName]
	internal void SetFourthValue(int value)
	{
		fourthValue = value;
	}

	protected override void Deserialize(BinaryReader reader)
	{
		SetSecondValue(reader.ReadInt32());
		SetFourthValue(reader.ReadInt32());
		SetThirdValue(reader.ReadInt32());
		SetFirstValue(reader.ReadInt32());
	}

	protected override void Serialize(BinaryWriter writer)
	{
		writer.Write(GetSecondValue());
		writer.Write(GetFourthValue());
		writer.Write(GetThirdValue());
		writer.Write(GetFirstValue());
	}
}
