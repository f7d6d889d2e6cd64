/*
 * Eight ushort fields holding key, modifier, repeat, mouse and button values in sequential layout,
 * 16 bytes in declared order.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
[CLSCompliant(false)]
internal struct InputState
{
    public ushort keyCode;

    public ushort modifiers;

    public ushort scanCode;

    public ushort repeatCount;

    public ushort flags;

    public ushort mouseX;

    public ushort mouseY;

    public ushort buttons;
}
