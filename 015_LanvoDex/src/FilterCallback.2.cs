/// <summary>
/// Takes a PositionAccumulator and caller state, and returns an integer result.
/// </summary>
internal delegate int FilterCallback(PositionAccumulator accumulator, object state);
