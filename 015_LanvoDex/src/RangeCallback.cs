/// <summary>
/// Reports a short kind code together with start and end positions given as longs.
/// </summary>
delegate void RangeCallback(short kind, long start, long end);
