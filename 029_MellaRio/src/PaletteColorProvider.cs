/*
 * Maps indices 1–56 onto palette entries 8–63 and returns Color.Empty for any index outside that
 * range.
 */
using System.Drawing;

internal class PaletteColorProvider : IColorPalette
{
	#region Fields

	private ColorPalette2 palette;

	#endregion

	#region Attributes & Services

	internal PaletteColorProvider( ColorPalette2 palette)
	{
		this.palette = palette;
	}

	public Color GetThemeColor( int index)
	{
		if(index>0&&index<57)
		{
			return palette.GetColor(index+7);
		}
		return Color.Empty;
	}
	#endregion
}
