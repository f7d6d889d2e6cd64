/*
 * Pairs a TYMED medium kind with a data handle and an owner pointer.
 */
#nullable disable
using System;
using Spire.CompoundFile.Doc.Native;

internal struct TransferMedium
{
    public TYMED Medium;

    public IntPtr Handle;

    public IntPtr Owner;
}
