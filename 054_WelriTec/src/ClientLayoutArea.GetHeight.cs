// Written from its callers (055 LayoutItem2.InitializeLayoutWithFlag, ColumnBalancer.LayoutFrameElements RelayoutSections): the area made
// with the cell flag of 055 LayoutArea.2, and the client height under the name the column balancer reads it by.
using System.Drawing;

internal partial class ClientLayoutArea
{
	// 055 LayoutArea.2 (rect, blnshow) passes the flag on as isCell with no owner layout and no entity: with no margins or
	// paddings to take off, the client area is the rectangle itself whether or not it is a cell's.
	internal ClientLayoutArea(RectangleF rect, bool isCell)
		: this(rect)
	{
	}

	// The client-area height as ColumnBalancer.LayoutFrameElements reads it next to GetWidth (hut; hvh; lzu).
	internal double GetHeight()
	{
		return hut();
	}
}
