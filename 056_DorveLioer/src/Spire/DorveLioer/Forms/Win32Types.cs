// Win32 scroll-bar types of 056 held by no folder, written from their callers (NativeScrollMethods in
// Spire.DorveLioer.Forms.Win32.User32.cs, ToolInfo.cs); layout and values as their twins in 064
// (Win32Utilities.cs: ScrollInfo, Fmask) and 061 (Enums.cs: Fmask), which are the Win32 SCROLLINFO and SIF_* flags.
using System;
using System.Runtime.InteropServices;
using Spire.DorveLioer.Forms;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
internal struct ScrollInfo
{
    public uint structSize;
    public Fmask mask;
    public int minimum;
    public int maximum;
    public uint pageSize;
    public int position;
    public int trackPosition;
}

namespace Spire.DorveLioer.Forms
{
    [Flags]
    internal enum Fmask
    {
        SIF_RANGE = 0x0001,
        SIF_PAGE = 0x0002,
        SIF_POS = 0x0004,
        SIF_TRACKPOS = 0x0010,
        SIF_ALL = (SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS),
    }
}
