/*
 * Extends spr᷅ with mostly settable layout flags, plus read-only shadow and child-direction
 * queries.
 */
using Spire.Layouting;

internal interface ILayoutInfo : spr᷅
{
	bool AllowWrap { get; set; }

	bool AllowFill { get; set; }

	bool ShowBorder { get; set; }

	bool HasShadow { get; }

	ChildrenLayoutDirection ChildrenDirection { get; }

	bool Collapsible { get; set; }

	bool ShowLines { get; set; }

	bool IsLocked { get; set; }

	bool IsVisible { get; set; }

	bool IsEnabled { get; set; }
}
