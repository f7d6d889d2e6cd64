// Written from its callers: the frame bottom ColumnBalancer.ArrangeFrame (ColumnBalancer.ArrangeFrame) keeps. ArrangeFrame
// stores the bottom of the frame it placed and clears it for a wrapped picture or text-box table before it takes the height
// left above it. No rendering declares it and none reads it elsewhere; the twins name it MaxBottom (ColumnBalancer.8.2),
// FrameBottom (BodyLayouter.8), frameBottom (FrameLayoutEngine.8), floatingBottom (FloatingObjectLayouter.10) and LastBottom
// (DocumentLayouter2.12).
internal partial class ColumnBalancer
{
	private double FloatBottom;
}
