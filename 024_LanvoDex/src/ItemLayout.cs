/*
 * Item layout that hands its placement to the default layout engine.
 */
using System.Drawing;

internal class ItemLayout : LayoutBase
{
	public ItemLayout(ParentContext parent, LayoutOptions options)
		: base(parent, options)
	{
	}

	protected override LayoutResult CreateLayout(SizeF size, Constraints constraints)
	{
		// Builds a new engine on each call; only the constraints' area reaches it.
		return new DefaultLayoutEngine(GetContext(), Settings).Layout(size, constraints.GetArea());
	}
}
