/// <summary>
/// Compares two ints with a caller-supplied context object and returns an int.
/// </summary>
internal delegate int IntComparer(int first, int second, object context);
