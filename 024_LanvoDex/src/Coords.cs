/*
 * Holds four 16-bit edges (left, top, right and bottom) plus 16-bit flags.
 */
using System;

internal struct Coords
{
    public Int16 Left;
    public Int16 Top;
    public Int16 Right;
    public Int16 Bottom;
	public Int16 Flags;
}
