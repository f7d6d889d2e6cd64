// Written from its caller: the layout data's flag the footer
// bounds test reads first (LayoutBlock.Regions ComputeFooterRegion: a child whose owner's layout data lacks it does not widen the
// footer). Its renderings name it IsLaidOut (LayoutBlock.Regions first commit), IsLayoutVisible (LayoutElement.5), IsVisible
// (ContentLayouter.5, LayoutNode.5.2), IsInHeaderFooter (FrameLayout.5), IsAbsolutePositioned (055 LayoutBox.2), HasPosition
// (055 LayoutLine), hashed in LayoutItem.5/LayoutNode.4; no file declares it and none sets it, so it keeps its default (off).
internal partial class LayoutContainer2
{
	private bool isLaidOut;

	internal bool IsLaidOut()
	{
		return isLaidOut;
	}
}
