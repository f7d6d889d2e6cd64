/// <summary>
/// Compares two integers, with caller-supplied state, and returns an int result.
/// </summary>
internal delegate int CompareCallback(int first, int second, object state);
