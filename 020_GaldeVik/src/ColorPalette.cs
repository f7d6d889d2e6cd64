/// <summary>
/// Exposes white and black as fixed static System.Drawing colours.
/// </summary>
internal class ColorPalette
{
	internal static System.Drawing.Color WhiteTone
	{
		get
		{
			return System.Drawing.Color.White;
		}
	}

	internal static System.Drawing.Color BlackTone
	{
		get
		{
			return System.Drawing.Color.Black;
		}
	}
}
