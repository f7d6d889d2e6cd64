/// <summary>
/// Receives a 16-bit line number with 64-bit start and end values.
/// </summary>
internal delegate void ScanlineCallback(short line, long start, long end);
