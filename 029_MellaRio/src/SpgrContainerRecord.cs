/*
 * A shape group container record registered for msofbtSpgrContainer, with each constructor passing
 * its arguments on to RecordContainer2.
 */
using System;

using MsoRecords = MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;

[CLSCompliant(false), MsoRecordAttribute(MsoRecords.msofbtSpgrContainer)]
internal class SpgrContainerRecord : RecordContainer2
{
	#region Initialization

	public SpgrContainerRecord(MsoRecordBase parent)
		: base(parent)
	{
		// Only the constructor for a new record sets Version to 15; the parsing constructors leave
		// it to the base.
		Version = 15;
	}
	public SpgrContainerRecord(MsoRecordBase parent, byte[] arrRecordData, int iOffset)
		: base(parent, arrRecordData, iOffset)
	{
	}
	public SpgrContainerRecord(MsoRecordBase parent, byte[] arrRecordData, int iOffset, BiffRecordProvider delegOnGetRecords)
		: base(parent, arrRecordData, iOffset, delegOnGetRecords)
	{
	}

	#endregion
}
