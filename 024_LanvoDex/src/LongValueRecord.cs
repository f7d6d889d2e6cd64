/*
 * Supplies long-valued reading and writing for IndexedRecordBase, with null for empty entries and
 * ComplexValue for nested ones.
 */
using System.IO;

internal class LongValueRecord : IndexedRecordBase
{
	public LongValueRecord(long A_0)
		: base(A_0)
	{
		hxa(0L);
	}

	protected override object ReadValue(BinaryReader A_0)
	{
		return BinaryHelper.hyn(A_0);
	}

	protected override object ReadEmpty(BinaryReader A_0)
	{
		return null;
	}

	protected override void WriteValue(BinaryWriter A_0, object A_1)
	{
		// The boxed value must be a long. Any other type throws InvalidCastException when it is
		// unboxed.
		BinaryHelper.hym(A_0, (long)A_1);
	}

	protected override void WriteNested(BinaryWriter A_0, object A_1)
	{
		ComplexValue complexValue = (ComplexValue)A_1;
		complexValue.__n06de973bb45531d52cdbd483(A_0);
	}
}
