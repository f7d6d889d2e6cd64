/// <summary>
/// A filter that adds its own value to a running total built from the input state.
/// </summary>
internal class AccumulatingFilter : FilterBase
{
	/// <summary>
	/// Adds the filter's value to the accumulated total of the given state.
	/// </summary>
	/// <param name="state">The input state.</param>
	/// <returns>A new state with the original key and the updated total.</returns>
	public override FilterState Apply(FilterState state)
	{
		Accumulator accumulator = new Accumulator(state);
		// The sum starts from the value read out of the input state, so the offset is added once
		// per call and the input state itself is not changed.
		accumulator.SetTotal(accumulator.GetValue() + GetOffset().GetValue());
		// Only the total changes; the key passes through unchanged.
		return new FilterState(state.GetKey(), accumulator.GetTotal());
	}

	/// <summary>
	/// Creates a new instance of this filter.
	/// </summary>
	/// <returns>The new filter.</returns>
	protected override FilterBase Clone()
	{
		// A fresh instance is built from the parameterless constructor, so nothing from this
		// instance is copied.
		return new AccumulatingFilter();
	}

	public AccumulatingFilter()
	{
	}
}
