// Written from its caller: the column balancer (ColumnBalancer.PeekNextItem) hands each child layouter the line index of
// its own layout data before the child lays out; the readable copy of the same statement is BodyLayoutPass.2:202
// item.GetCursor().SetLineIndex(this.GetCursor().GetLineIndex()) (hashed in ColumnBalancer.18:167, FrameLayoutEngine:194).
// No built layouter reads the index yet.
internal partial class LayoutContainer2
{
	private int lineIndex;

	internal int GetLineIndex()
	{
		return lineIndex;
	}

	internal void SetLineIndex(int value)
	{
		lineIndex = value;
	}
}
