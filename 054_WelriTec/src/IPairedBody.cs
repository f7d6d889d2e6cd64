/// <summary>
/// A read-only pair of RangeMarker values named Start and End, in that order.
/// </summary>
internal interface IPairedBody
{
	RangeMarker Start { get; }

	RangeMarker End { get; }
}
