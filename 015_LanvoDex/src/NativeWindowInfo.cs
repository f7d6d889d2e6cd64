/*
 * Groups two window handles, two edge rectangles and a character range in sequential layout; both
 * handles start at IntPtr.Zero.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Actions;

[StructLayout(LayoutKind.Sequential)]
internal class NativeWindowInfo
{
    public IntPtr WindowHandle = IntPtr.Zero;
    public IntPtr OwnerHandle = IntPtr.Zero;
    public IntRectangle ClientRect = new IntRectangle();
    public IntRectangle WindowRect = new IntRectangle();
    public CharRange CharacterRange = new CharRange();
}
