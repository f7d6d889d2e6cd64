/*
 * Mirrors the COM STGMEDIUM structure: medium type, data handle and the object to release.
 */
using System;


using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

internal struct StorageMedium
{
    public Spire.CompoundFile.Doc.Native.TYMED Type;
    public nint Handle;
    public nint UnkForRelease;
}
