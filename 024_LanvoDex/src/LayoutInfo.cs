/*
 * Size-prefixed record of a handle, flags, and two native pointers for data and context.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;

internal struct LayoutInfo
{
    public int Size;
    public IntPtr Handle;
    public int Flags;
    public IntPtr Data;
    public IntPtr Context;
}
