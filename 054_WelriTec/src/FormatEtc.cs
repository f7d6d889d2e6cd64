/*
 * Mirrors the COM FORMATETC structure field for field, so DataObject and FormatEnumerator can pass
 * it by ref across COM.
 */
using System;


using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

internal struct FormatEtc
{
    public Spire.CompoundFile.Doc.Native.CLIPFORMAT ClipFormat;
    public nint TargetDevice;
    public Spire.CompoundFile.Doc.Native.DVASPECT Aspect;
    public int Index;
    public Spire.CompoundFile.Doc.Native.TYMED Medium;
}
