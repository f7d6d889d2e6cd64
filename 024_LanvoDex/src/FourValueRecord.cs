/*
 * Holds four integers and stores them as a 16-byte binary record, four bytes per value, through
 * the serialization overrides of the base record type.
 */
using System.IO;

internal partial class FourValueRecord : RecordBase
{
	internal int GetFirstValue()
	{
		return firstValue;
	}

	internal void SetFirstValue(int value)
	{
		firstValue = value;
	}

	internal int GetSecondValue()
	{
		return secondValue;
	}

	internal void SetSecondValue(int value)
	{
		secondValue = value;
	}

	internal int GetThirdValue()
	{
		return thirdValue;
	}

	internal void SetThirdValue(int value)
	{
		thirdValue = value;
	}

	internal int GetFourthValue()
	{
		return fourthValue;
	}

	internal void SetFourthValue(int value)
	{
		fourthValue = value;
	}

	protected override void Deserialize(BinaryReader A_0)
	{
		// Reads in the order second, fourth, third, first, which must match Serialize so that a
		// round trip restores each value to its own field.
		SetSecondValue(A_0.ReadInt32());
		SetFourthValue(A_0.ReadInt32());
		SetThirdValue(A_0.ReadInt32());
		SetFirstValue(A_0.ReadInt32());
	}

	protected override void Serialize(BinaryWriter A_0)
	{
		// Writes the same order that Deserialize reads; changing one order without the other swaps
		// values on reload.
		A_0.Write(GetSecondValue());
		A_0.Write(GetFourthValue());
		A_0.Write(GetThirdValue());
		A_0.Write(GetFirstValue());
	}
}
