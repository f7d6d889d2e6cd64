// Shared wrap lists of the body layouter (bounds and wrapping style of each floating item laid out on the page), written from their callers.
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;

internal partial class BodyLayouter
{
	/// <summary>
	/// Bounds of the floating pictures, shapes and tables the text wraps around; the paginator starts a new list on each page.
	/// </summary>
	internal static List<RectangleF> WrapBounds;

	/// <summary>
	/// Wrapping style of each entry of <see cref="WrapBounds"/>.
	/// </summary>
	internal static List<TextWrappingStyle> WrapStyles;

	// The same two lists under the names the body layouter's region code and FloatingLayoutChecker read them by.
	internal static List<RectangleF> jft
	{
		get { return WrapBounds; }
	}

	internal static List<TextWrappingStyle> jfu
	{
		get { return WrapStyles; }
	}
}
