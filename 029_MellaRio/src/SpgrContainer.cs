/*
 * Wraps a drawing container record registered for its record type. Newly created containers set
 * version 15, while the parsing constructors pass the data, offset and options to the base class.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecordType(MsoRecords.msofbtSpgrContainer)]
internal class SpgrContainer : MsoContainerRecord
{
    public SpgrContainer(MsoRecordBase parent) : base(parent)
    {
        base.SetVersion(15);
    }

    public SpgrContainer(MsoRecordBase parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    public SpgrContainer(MsoRecordBase parent, byte[] data, int offset, IMsoOptions options) : base(parent, data, offset, options)
    {
    }
}
