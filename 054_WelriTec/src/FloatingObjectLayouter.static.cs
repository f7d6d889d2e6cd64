/*
 * A static constructor creates the two static lists, for rectangles and wrapping styles, before
 * the class is first used.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;

internal partial class FloatingObjectLayouter : LayoutBase2
{
	static FloatingObjectLayouter()
	{
		oyy = new List<RectangleF>();
		oyz = new List<TextWrappingStyle>();
	}
}
