/// <summary>
/// Delegate comparing two integers with caller-supplied state, returning an integer.
/// </summary>
internal delegate int CompareCallback(int x, int y, object state);
