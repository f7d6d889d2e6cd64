/// <summary>
/// Receives a row, a column, a TripleRecord and caller state.
/// </summary>
internal delegate void RowCallback(int row, int column, TripleRecord record, object state);
