/// <summary>
/// Compares two Accumulator2D items with extra state, returning an int ordering result.
/// </summary>
internal delegate int ItemComparison(Accumulator2D x, Accumulator2D y, object state);
