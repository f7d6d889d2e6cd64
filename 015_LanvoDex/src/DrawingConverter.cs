/*
 * Static helpers translate the library's font style, graphics state and colour types into
 * System.Drawing values for rendering.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using LanvoDex.General.Paper.Font.Common;
using LanvoDex.Graphics;

internal class DrawingConverter {
	/// <summary>
	/// Each flag is tested separately, so Italic plus Bold yields both, no flags yields Regular,
	/// and any other style bits are dropped.
	/// </summary>
	public static System.Drawing.FontStyle ConvertFontStyle(LanvoDex.General.Paper.Font.Common.FontStyle style) {
		System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
		if((style & LanvoDex.General.Paper.Font.Common.FontStyle.Italic) != 0) {
			result |= System.Drawing.FontStyle.Italic;
		}
		if((style & LanvoDex.General.Paper.Font.Common.FontStyle.Bold) != 0) {
			result |= System.Drawing.FontStyle.Bold;
		}
		return result;
	}

	public static TransformMatrix ConvertFont(IGraphicsState state) {
		// Arguments follow the order scale X, scale Y, shear X, shear Y, offset X, offset Y.
		return new TransformMatrix(state.ScaleX(), state.ScaleY(), state.ShearX(), state.ShearY(), state.OffsetX(), state.OffsetY());
	}

	/// <summary>
	/// Alpha is expected in 0 to 1 and scaled then truncated, so 0.5 gives 127; channels are
	/// truncated too.
	/// </summary>
	public static ColorValue ConvertColor(RenderTarget target, double alpha) {
		Graphics2 color = target as Graphics2;
		if(color != null) {
			return new ColorValue((int)(alpha * 255), (int)color.GetRed(), (int)color.GetGreen(), (int)color.GetBlue());
		}
		// Targets that are not Graphics2 get ColorValue(0, 0, 0) whatever alpha was asked for.
		return new ColorValue(0, 0, 0);
	}
}
