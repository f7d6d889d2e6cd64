/// <summary>
/// Takes a RowSource, an index into it and an Element2, and returns an int.
/// </summary>
delegate int FilterCallback(RowSource source, uint index, Element2 element);
