/// <summary>
/// Compares two int values using caller state and returns an int result.
/// </summary>
internal delegate int ComparerFunc(int left, int right, object state);
