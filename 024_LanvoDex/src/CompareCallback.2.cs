/// <summary>
/// Compares two ints, given caller-supplied state, and returns an int result.
/// </summary>
internal delegate int CompareCallback(int left, int right, object state);
