/// <summary>
/// Performs data conversion between inner structures and .Net structures.
/// </summary>
internal class GraphicsConverter
{
	/// <summary>
	/// Converts an inner font style to System.Drawing.FontStyle structure.
	/// </summary>
	/// <param name="style">Source of information for conversion.</param>
	/// <returns>FontStyle initialized with data.</returns>
	public static System.Drawing.FontStyle ToDrawingFontStyle(LanvoDex.General.Paper.Font.Common.FontStyle style)
	{
		System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
		if((style & LanvoDex.General.Paper.Font.Common.FontStyle.Bold) != 0)
		{
			fontStyle |= System.Drawing.FontStyle.Bold;
		}
		if((style & LanvoDex.General.Paper.Font.Common.FontStyle.Italic) != 0)
		{
			fontStyle |= System.Drawing.FontStyle.Italic;
		}
		return fontStyle;
	}

	public static TransformMatrix ToFontStyleInfo(ITransformMatrix matrix)
	{
		return new TransformMatrix(matrix.Scale(), matrix.ShearX(), matrix.ShearY(), matrix.TranslateX(), matrix.TranslateY(), matrix.Rotation());
	}

	public static ArgbColor ToRgbColor(Canvas3 color, double alpha)
	{
		ArgbColor result;
		ColorRgb rgb = color as ColorRgb;
		if (rgb != null)
		{
			result = new ArgbColor((int)(alpha * 255.0), (int)rgb.Red(), (int)rgb.Green(), (int)rgb.Blue());
		}
		else
		{
			result = new ArgbColor(0, 0, 0);
		}
		return result;
	}
}
