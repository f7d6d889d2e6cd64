// Written from its callers (LayoutArea.LayoutBody/LayoutFootnotes, ParagraphLayouter.SetRenderer, spr᪺ YoungestWidget): the layout operator a body is laid out for, which hands out the areas and takes the laid-out blocks.
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal interface ElementRenderer
{
	/// <summary>
	/// Gives the next area to lay out in: the page bounds and the client bounds (RectangleF.Empty when there is none).
	/// The area index and the pending flag are carried from call to call; false ends the layout.
	/// </summary>
	bool TryGetNextArea(out RectangleF pageBounds, out RectangleF clientBounds, ref int areaIndex, ref bool pending, bool allowNewArea);

	/// <summary>
	/// Takes a block laid out in the last area.
	/// </summary>
	void AddBlock(LayoutBlock block);

	/// <summary>
	/// Whether layout goes on with the remaining element after the block was laid out in the given state; flush tells
	/// whether the blocks kept pending are added now.
	/// </summary>
	bool CanContinue(LayoutContainer next, LayoutState state, LayoutBlock block, ref bool flush);

	/// <summary>
	/// Takes back a block given by AddBlock (or laid out for) the last area.
	/// </summary>
	void RemoveBlock(LayoutBlock block);
}
