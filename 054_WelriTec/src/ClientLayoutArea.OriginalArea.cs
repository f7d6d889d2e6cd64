// Written from its callers (LayoutBase.SetClientArea, for TableLayoutEngine.LayoutRowCells): the area of 055
// LayoutArea.2 (rect, orgirect, ownerBase): the given client area is the original and client area, the bounds its active part.
using System.Drawing;

internal partial class ClientLayoutArea
{
	internal ClientLayoutArea(RectangleF rect, RectangleF clientBounds)
	{
		m_originalBounds = clientBounds;
		m_currentBounds = clientBounds;
		m_bounds = rect;
	}
}
