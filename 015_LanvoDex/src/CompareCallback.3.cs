/// <summary>
/// Compares two Element2 values using caller-supplied state and returns an int result.
/// </summary>
delegate int CompareCallback(Element2 left, Element2 right, object state);
