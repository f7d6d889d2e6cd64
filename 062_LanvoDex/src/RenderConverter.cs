/*
 * Holds static conversions from the library's font style, matrix and brush types into
 * System.Drawing and rendering types.
 */
using LanvoDex.General.Paper.Font.Common;

internal class RenderConverter
{
	/// <summary>
	/// Only the Bold and Italic flags carry over; any other style flag is dropped.
	/// </summary>
	public static System.Drawing.FontStyle ToDrawingFontStyle(FontStyle style)
	{
		System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
		if ((style & FontStyle.Bold) != 0)
		{
			fontStyle |= System.Drawing.FontStyle.Bold;
		}
		if ((style & FontStyle.Italic) != 0)
		{
			fontStyle |= System.Drawing.FontStyle.Italic;
		}
		return fontStyle;
	}

	public static TransformMatrix ToFontInfo(AffineMatrix2 matrix)
	{
		// Copies the six affine components in the order M11, M12, M21, M22, OffsetX, OffsetY.
		return new TransformMatrix(matrix.M11(), matrix.M12(), matrix.M21(), matrix.M22(), matrix.OffsetX(), matrix.OffsetY());
	}

	/// <summary>
	/// Alpha is truncated, so an opacity of 0.5 gives (int)127.5 = 127. A brush that is not an
	/// RgbColor gives ArgbColor(0, 0, 0) whatever the opacity.
	/// </summary>
	public static ArgbColor ToColor(IByteProperty brush, double opacity)
	{
		RgbColor rgbColor = brush as RgbColor;
		if (rgbColor != null)
		{
			return new ArgbColor((int)(opacity * 255.0), (int)rgbColor.Red(), (int)rgbColor.Green(), (int)rgbColor.Blue());
		}
		return new ArgbColor(0, 0, 0);
	}
}
