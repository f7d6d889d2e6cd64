/// <summary>
/// Callback receiving a short tag, a long offset and a long count.
/// </summary>
internal delegate void TagHandler(short tag, long offset, long count);
