/// <summary>
/// Returns a layout with the free width and the height of a cursor built from it, after widening it
/// by Shape.SpaceBefore.
/// </summary>
internal class AdvancingLayoutStep : ColorFilter
{
	public override AlignmentMode GetLayout(AlignmentMode free)
	{
		PositionCursor curSpan = new PositionCursor(free);
		curSpan.Width = curSpan.Width + Shape.SpaceBefore;
		return new AlignmentMode(free.Width, curSpan.Height);
	}

	protected override ColorFilter DeepCopy()
	{
		// The class has no fields, so a new instance is a full copy.
		return new AdvancingLayoutStep();
	}
}
