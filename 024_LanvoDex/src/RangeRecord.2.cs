/*
 * Holds a start and end value as two longs and moves them to and from a binary stream through the
 * RecordBase read and write hooks.
 */
using System.IO;

class RangeRecord : RecordBase
{
	private long rangeEnd;
	private long rangeStart;

	internal long RangeEnd()
	{
		return rangeEnd;
	}
	internal void RangeEnd(long P_0)
	{
		rangeEnd = P_0;
	}
	internal long RangeStart()
	{
		return rangeStart;
	}
	internal void RangeStart(long P_0)
	{
		rangeStart = P_0;
	}
	protected override void ReadFields(BinaryReader A_0)
	{
		// Start is read before end to match the order WriteFields writes them; reversing either
		// method would swap the two values.
		RangeStart(BinaryIo.ibv(A_0));
		RangeEnd(BinaryIo.ibv(A_0));
	}
	protected override void WriteFields(BinaryWriter A_0)
	{
		BinaryIo.ibu(A_0, RangeStart());
		BinaryIo.ibu(A_0, RangeEnd());
	}
}
