/*
 * Integer text measures (ascent, descent, height, average and maximum width) plus unsigned flags.
 */
using System;

internal struct Metrics
{
	public Int32 Ascent;
	public Int32 Descent;
	public Int32 Height;
	public Int32 AverageWidth;
	public Int32 MaxWidth;
	public UInt32 Flags;
}
