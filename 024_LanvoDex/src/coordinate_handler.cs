/// <summary>
/// Receives a short kind code with long x and y coordinates.
/// </summary>
internal delegate void CoordinateHandler(short kind, long x, long y);
