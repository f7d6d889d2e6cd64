/// <summary>
/// Compares three Accumulator2D values with a state object, returning an int.
/// </summary>
internal delegate int TripleComparison(Accumulator2D first, Accumulator2D second, Accumulator2D third, object state);
