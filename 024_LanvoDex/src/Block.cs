/*
 * Groups a RectangleConverter header, an offset and length, and a Buffer2 into one value.
 */
using System;
using System.Drawing;

internal struct Block
{
	public RectangleConverter      Header;
	public int          Offset;
	public int          Length;
	public Buffer2     Buffer;
}
