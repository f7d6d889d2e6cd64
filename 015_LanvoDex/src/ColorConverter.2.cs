/*
 * Converts between ColorValue and System.Drawing.Color through their ARGB integers, and maps an
 * empty ColorValue to Color.Empty.
 */
#region Using directives

using System.Drawing;

#endregion

internal class ColorConverter
{
	#region Constructors

    private ColorConverter()
	{
	}
	#endregion

	#region Methods
	internal static Color ToColor(ColorValue value)
	{
		if(!value.IsEmpty)
		{
			return Color.FromArgb(value.ToArgb());
		}
		return Color.Empty;
	}

	internal static ColorValue FromColor(Color value)
	{
		return new ColorValue(value.ToArgb());
	}
	#endregion
}
