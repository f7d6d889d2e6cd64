/*
 * Stores eight Panose classification values, one ushort each, from family through letterform.
 */
using System;

[CLSCompliant(false)]
internal struct PanoseData
{
	public ushort Family;
	public ushort Serif;
	public ushort Weight;
	public ushort Proportion;
	public ushort Contrast;
	public ushort StrokeVariation;
	public ushort ArmStyle;
	public ushort Letterform;
}
