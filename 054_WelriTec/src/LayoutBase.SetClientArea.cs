// Written from its callers (TableLayoutEngine.LayoutRowCells, the row narrowed by its grid space before/after):
// the layout area made for new bounds within a given client area, as the out 055 LayoutItem2.InitializeLayoutWithBounds makes it
// (twin 055 TableLayouter.PrepareTableRowLayout: base.ᜀ(bounds, area)).
using System.Drawing;

internal abstract partial class LayoutBase
{
	protected void SetClientArea(RectangleF bounds, RectangleF clientBounds)
	{
		m_layoutArea = new ClientLayoutArea(bounds, clientBounds);
	}
}
