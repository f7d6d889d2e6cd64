/*
 * Stores two longs and serializes them through the base class hooks, writing and reading the
 * second value first.
 */
using System.IO;

internal class ValuePair : SerializableBase
{
	internal long FirstValue { get; set; }

	internal long SecondValue { get; set; }

	protected override void ReadFields(BinaryReader A_0)
	{
		// The read order must mirror WriteFields.
		SecondValue = BinaryHelper.esp(A_0);
		FirstValue = BinaryHelper.esp(A_0);
	}

	protected override void WriteFields(BinaryWriter A_0)
	{
		BinaryHelper.eso(A_0, SecondValue);
		BinaryHelper.eso(A_0, FirstValue);
	}
}
