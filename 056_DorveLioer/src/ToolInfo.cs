/*
 * Declares a sequential, platform-charset struct of size, mask, position, flags and dimensions,
 * laid out for passing to native code.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Spire.DorveLioer.Forms;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
internal struct ToolInfo
{
    public uint Size;
    public Fmask Mask;
    public int Left;
    public int Top;
    public uint Flags;
    public int Width;
    public int Height;
}
