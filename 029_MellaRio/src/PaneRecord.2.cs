/*
 * Packs the context's border into a 29-byte record 151: padding and gap as doubles at offsets 0
 * and 8, offset and width at 16 and 20, style at 24, and bit 0 of byte 28 set when arek() is true.
 */
using System;

internal class PaneRecord : RecordBase2
{
	internal PaneRecord()
	{
		this.iws = 151;
	}

	internal void Serialize(WorkbookContext context)
	{
		ParagraphBorder border = context.ardq();
		this.iwr = new byte[29];
		Array.Copy(BitConverter.GetBytes((double)border.Padding), 0, this.iwr, 0, 8);
		Array.Copy(BitConverter.GetBytes((double)border.Gap), 0, this.iwr, 8, 8);
		Array.Copy(BitConverter.GetBytes(border.Offset), 0, this.iwr, 16, 4);
		Array.Copy(BitConverter.GetBytes(border.Width), 0, this.iwr, 20, 4);
		this.iwr[24] = border.Style;
		if (context.arek())
		{
			this.iwr[28] |= 1;
		}
	}
}
