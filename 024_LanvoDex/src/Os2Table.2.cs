/*
 * Groups font metrics: version, average width, weight and width classes, type, subscript sizes,
 * Panose values, first character index and four ushort range arrays.
 */
using System;

internal struct Os2Table
{
	public ushort Version;
	public ushort AvgCharWidth;
	public ushort WeightClass;
	public ushort WidthClass;
	public ushort Type;
	public ushort SubscriptXSize;
	public ushort SubscriptYSize;
	public ushort[] PanoseValues;
	public ushort FirstCharIndex;
	public ushort[] Ranges1;
	public ushort[] Ranges2;
	public ushort[] Ranges3;
	public ushort[] Ranges4;
}
