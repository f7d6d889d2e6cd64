/*
 * Carries a clipboard format, a target device pointer, an aspect, an index and a medium type. It
 * is passed by reference to native data-transfer calls, so the field order must not change.
 */
using Spire.CompoundFile.Doc.Native;
using System;

internal struct FormatEtcData
{
    public CLIPFORMAT Format;
    public IntPtr TargetDevice;
    public DVASPECT Aspect;
    public int Index;
    public TYMED Medium;
}
