// Written from its callers (ColumnBalancer.LayoutFrameElements/ApplyFrameHeight): a list of laid-out
// blocks as one group, as the frame layout reads and moves the renderer's active list (twins: LayoutNodeCollection iuc/iub in
// ColumnBalancer.11, cve().gcb/gcc in BodyLayouter.7, GetCurrentArea().GetClientBounds/Offset in FrameLayoutEngine.7).
using System.Drawing;

internal partial class ChildItemList
{
	/// <summary>
	/// The bounds of the group: the smallest rectangle holding the bounds of every block (empty for an empty list).
	/// </summary>
	internal RectangleF GetBounds()
	{
		RectangleF result = RectangleF.Empty;
		for (int i = 0; i < this.Count; i++)
		{
			result = (i == 0) ? this[i].Bounds() : RectangleF.Union(result, this[i].Bounds());
		}
		return result;
	}

	/// <summary>
	/// Moves every block of the group (with its layout bounds and descendants) by the offset, as LayoutBlock.MoveWithin does.
	/// </summary>
	internal void ShiftBy(double offsetX, double offsetY, bool includeAnchored, bool includeFrames)
	{
		for (int i = 0; i < this.Count; i++)
		{
			this[i].MoveWithin(offsetX, offsetY, includeAnchored, includeFrames);
		}
	}
}
