/// <summary>
/// A range entry whose start and end go to the base, plus a target.
/// </summary>
internal class TargetedRangeEntry : RangeEntry
{
	internal RangeTarget Target;

	internal TargetedRangeEntry(int start, int end, RangeTarget target)
		: base(start, end)
	{
		Target = target;
	}
}
