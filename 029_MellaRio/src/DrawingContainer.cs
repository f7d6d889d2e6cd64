/*
 * Drawing container record type selected through the MsoRecord attribute. It adds no behavior of
 * its own: its constructors forward to ContainerRecordBase, and a container built from a parent
 * alone is given version 15.
 */
using System;

using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecord(TMsofbt.msofbtDgContainer)]
internal class DrawingContainer : ContainerRecordBase
{
    #region Constructors
    public DrawingContainer(MsoRecordBase parent)
        : base(parent)
    {
        SetVersion(15);
    }

    public DrawingContainer(MsoRecordBase parent, byte[] data, int iOffset)
        : base(parent, data, iOffset)
    {
    }

    public DrawingContainer(MsoRecordBase parent, byte[] data, int iOffset, BlipOptions spPR)
        : base(parent, data, iOffset, spPR)
    {
    }
    #endregion
}
