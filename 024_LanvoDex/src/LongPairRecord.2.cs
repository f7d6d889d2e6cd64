/*
 * Stores a pair of longs that are read and written through BinaryIO helpers.
 */
using System.IO;

internal partial class LongPairRecord : RecordBase
{
	internal long FirstValue()
	{
		return nnn;
	}

	internal void SecondValue(long value)
	{
		nnn = value;
	}

	internal long SecondValue()
	{
		return nno;
	}

	internal void FirstValue(long value)
	{
		nno = value;
	}

	protected override void ReadContent(BinaryReader brInput)
	{
		// FirstValue(long) stores into nno, which SecondValue() returns, so the first long read is
		// also the first one written.
		FirstValue(BinaryIO.ieb(brInput));
		SecondValue(BinaryIO.ieb(brInput));
	}

	protected override void WriteContent(BinaryWriter bwOutput)
	{
		BinaryIO.iea(bwOutput, SecondValue());
		BinaryIO.iea(bwOutput, FirstValue());
	}
}
