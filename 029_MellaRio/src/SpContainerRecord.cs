/*
 * Shape container in the Escher drawing record tree; all behaviour comes from RecordContainer2.
 */
using System;

using MellaRio.Core.Parser.Biff_Records.MsoDrawing;


[CLSCompliant(false)]
[MsoRecordsAttribute(MsoRecords.msofbtSpContainer)]
internal class SpContainerRecord : RecordContainer2
{
	public SpContainerRecord(EscherRecord escher)
		: base(escher)
	{
		// Only the new-record constructor sets Version; the parsing ones leave it to the base.
		Version = 15;
	}

	public SpContainerRecord(EscherRecord escher, byte[] data, int pos)
		: base(escher, data, pos)
	{
	}

	public SpContainerRecord(EscherRecord escher, byte[] data, int pos, BiffRecordProvider provider)
		: base(escher, data, pos, provider)
	{ }
}
