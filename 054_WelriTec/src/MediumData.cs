/*
 * Describes a medium by its TYMED type, a handle pointer and a second pointer named Unknown.
 */
using Spire.CompoundFile.Doc.Native;
using System;

internal struct MediumData
{
    public TYMED Type;
    public IntPtr Handle;
    public IntPtr Unknown;
}
