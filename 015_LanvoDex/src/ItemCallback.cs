/// <summary>
/// Delegate receiving an index, count, a ParagraphItem and caller state.
/// </summary>
internal delegate void ItemCallback(int index, int count, ParagraphItem item, object state);
