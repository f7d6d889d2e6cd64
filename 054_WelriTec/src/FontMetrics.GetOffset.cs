// Written from its callers (LayoutBlock.ComputeLineOffset's ComputeLineOffset): two values of the line metrics that no
// built producer sets. The twins LayoutNode.6, LayoutItem.7 and LayoutNode.8 read them at the same places, each under one name
// of its own: the offset added to the height of an item without run metrics when it sits on the baseline, and the extra
// spacing of a run whose metrics are active (IsActive()), added to its offset.
internal partial struct FontMetrics
{
	private double offset;

	private double extraSpacing;

	internal double GetOffset()
	{
		return offset;
	}

	internal double GetExtraSpacing()
	{
		return extraSpacing;
	}
}
