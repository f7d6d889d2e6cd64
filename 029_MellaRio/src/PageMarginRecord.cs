/*
 * Writes a 16-byte tag-4098 record of the layout's left, top, width and height. Each value is
 * turned from device units into points at 72 per inch and stored as a 16.16 fixed-point number.
 * Left and top are written only in Custom print mode and otherwise stay zero.
 */
using System;

internal class PageMarginRecord : PacketBase
{
	internal PageMarginRecord(SheetContext context)
	{
		Tag((short)4098);
		Size(16);
		data = new byte[16];
		if (context.GetWorksheet().PrintMode() == ErrorKind.Custom)
		{
			WriteScaledDimension(context, context.GetLayout().GetLeft(), 0);
			WriteScaledDimension(context, context.GetLayout().GetTop(), 4);
		}
		WriteScaledDimension(context, context.GetLayout().GetWidth(), 8);
		WriteScaledDimension(context, context.GetLayout().GetHeight(), 12);
	}

	/// <summary>
	/// The integer part goes to offset+2 and the fraction, scaled by 65535 and rounded, goes to
	/// offset. For example, 150 units at 96 dpi give 112.5, stored as 112 and 32768.
	/// </summary>
	internal void WriteScaledDimension(SheetContext context, int value, int offset)
	{
		double num = (double)((float)value * 72f / (float)context.GetDevice().GetDpi());
		Array.Copy(BitConverter.GetBytes((ushort)num), 0, this.data, offset + 2, 2);
		num -= (double)((int)num);
		Array.Copy(BitConverter.GetBytes((ushort)(num * 65535.0 + 0.5)), 0, this.data, offset, 2);
	}
}
