/// <summary>
/// Receives a start index, a count, a GlyphPoint array and a caller state object.
/// </summary>
internal delegate void ItemCallback(int start, int count, GlyphPoint[] points, object state);
