// The drawing members of the laid-out item interface as LayoutNode.2 calls them and ShapeObject2 implements them (written from those two).

internal partial interface IHasIdentity
{
	/// <summary>
	/// Draws the item into its laid-out node before the node's children are drawn (ShapeObject2 draws the shape here).
	/// </summary>
	void RenderBefore(FontResolver painter, LayoutBlock node);

	/// <summary>
	/// Drawing step after the node's children are drawn (empty in ShapeObject2).
	/// </summary>
	void RenderAfter(FontResolver painter, LayoutBlock node);
}
