/*
 * Drawing container record bound by its attribute to msofbtDgContainer; all behaviour comes from
 * RecordContainer2, and the constructors only pass their arguments to it.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecords(MsoRecords.msofbtDgContainer)]
[CLSCompliant(false)]
internal class DrawingContainerRecord : RecordContainer2
{
    public DrawingContainerRecord(EscherRecord parent) : base(parent)
    {
        // Only the constructor for a new record sets Version; the data constructors leave it to
        // the base.
        Version = 15;
    }

    public DrawingContainerRecord(EscherRecord parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    public DrawingContainerRecord(EscherRecord parent, byte[] data, int offset, BiffRecordProvider provider) : base(parent, data, offset, provider)
    {
    }
}
