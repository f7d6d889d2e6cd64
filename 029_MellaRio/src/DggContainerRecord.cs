/*
 * Declares the record type bound to msofbtDggContainer; it adds nothing to its base container
 * except that the parent-only constructor calls dtd with 15.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordType(MsoRecords.msofbtDggContainer)]
[CLSCompliant(false)]
internal class DggContainerRecord : MsoContainerRecord
{
    public DggContainerRecord(MsoRecordBase parent)
        : base(parent)
    {
        dtd(15);
    }

    public DggContainerRecord(MsoRecordBase parent, byte[] arr, int iOffset)
        : base(parent, arr, iOffset)
    {
    }

    public DggContainerRecord(MsoRecordBase parent, byte[] arr, int iOffset, IMsoOptions owner)
        : base(parent, arr, iOffset, owner)
    {
    }
}
