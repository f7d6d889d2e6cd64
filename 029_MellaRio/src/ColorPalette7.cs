/*
 * Wraps a sorted list of packed integer colours and turns its entries into Color values. When no
 * list is supplied, it uses a built-in table chosen by paletteIndex and tableKind.
 */
using System.Collections;
using System.Drawing;

internal class ColorPalette7
{
	private SortedList palette;

	internal ColorPalette7(SortedList colors, int paletteIndex, int tableKind)
	{
		if (colors == null || colors.Count == 0)
		{
			if (tableKind == 1)
				this.palette = ColorPalette.GetPaletteTable(paletteIndex);
			else
				this.palette = ColorPalette.GetAltPaletteTable(paletteIndex);
		}
		else
			this.palette = colors;
	}

	internal Color GetColor(int index)
	{
		// Looks up the entry whose key equals index modulo the count. For example, 0x00FF8040
		// unpacks to red 0x40, green 0x80 and blue 0xFF, because the low byte is red.
		int num = (int) this.palette[index % this.palette.Count];
		return Color.FromArgb(num & byte.MaxValue, (num & 65280) >> 8, (num & 16711680) >> 16);
	}
}
