/// <summary>
/// Callback taking an index, a count and an untyped state object, returning nothing.
/// </summary>
internal delegate void IndexedHandler(int index, int count, object state);
