/// <summary>
/// Takes a GraphicsContext2, a uint code and a PositionAccumulator, and returns an integer.
/// </summary>
internal delegate int ReadCallback(GraphicsContext2 context, uint code, PositionAccumulator accumulator);
