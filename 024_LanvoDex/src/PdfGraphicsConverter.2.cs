/*
 * Static helpers that turn library font styles, matrices and colors into System.Drawing and local
 * drawing types; StrokeStyle2 builds its pen color through ConvertColorWithAlpha.
 */
using System.Drawing;

internal class PdfGraphicsConverter
{
	public static System.Drawing.FontStyle ConvertFontStyle(LanvoDex.General.Paper.Font.Common.FontStyle fontStyle)
	{
		// Starts from Regular and adds only Italic and Bold; any other input flags are dropped.
		System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
		if ((fontStyle & LanvoDex.General.Paper.Font.Common.FontStyle.Italic) != 0)
		{
			result = (result | System.Drawing.FontStyle.Italic);
		}
		if ((fontStyle & LanvoDex.General.Paper.Font.Common.FontStyle.Bold) != 0)
		{
			result = (result | System.Drawing.FontStyle.Bold);
		}
		return result;
	}

	public static TransformMatrix ConvertTextStyle(IMatrixTransform transform)
	{
		return new TransformMatrix(transform.Element11(), transform.Element12(), transform.Element21(), transform.Element22(), transform.OffsetX(), transform.OffsetY());
	}

	/// <summary>
	/// Scales alpha from 0–1 to 0–255 by truncation, so 0.5 gives 127; inputs that are not Items2
	/// yield a zero-valued three-argument ColorValue.
	/// </summary>
	public static ColorValue ConvertColorWithAlpha(IFlagged A_0, double A_1)
	{
		Items2 color = A_0 as Items2;
		if (color != null)
		{
			return new ColorValue((int)(A_1 * 255.0), (int)color.Red(), (int)color.Green(), (int)color.Blue());
		}
		return new ColorValue(0, 0, 0);
	}
}
