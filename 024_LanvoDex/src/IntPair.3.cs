/*
 * Two ints in sequential layout: eight bytes, first then second.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct IntPair
{
    public int first;
    public int second;
}
