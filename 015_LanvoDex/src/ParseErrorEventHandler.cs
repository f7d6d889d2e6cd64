/// <summary>
/// Callback taking only a ReadContext.
/// </summary>
internal delegate void ItemCallback(ReadContext context);
