// Written from its callers: the layout mode name the layout data classes take and a hashed flag of the layout data.

// The direction a layout container places its children under the name TabStopLayout, FlagState and SpacingAdjuster pass
// to the layout data's constructor (LayoutContainer2(ChildrenLayoutDirection)) and BodyLayoutPass.11 switches on
// (Horizontal/Vertical).
global using LayoutMode2 = Spire.Layouting.ChildrenLayoutDirection;

internal partial class LayoutContainer2
{
	// The item is left out of the flow: not laid out, adding nothing to a line's height (BodyLayouter.4/.8, LayoutNode.3,
	// FontResolver.AdjustTextRuns/.TabLayout; twin ParagraphLayouter.8 reads IsSkipped there). It is the layout data's first
	// flag, which the shape paragraph twins clear when they hold a picture or shape (ImageParagraph names it IsSuppressLineNumbers).
	internal bool IsSkipped()
	{
		return lineBreaksSuppressed;
	}

	// #8: the text of the area is turned, so a picture's height is compared with the area width (PictureLayouter.FitTabStops; its twins
	// FloatingLayoutChecker.9 and DocumentLayoutHelper.10 read verticalParagraphText there, which CellLayout.2 sets).
	internal bool __n2c624232cdd221771294dfbb()
	{
		return verticalParagraphText;
	}
}
