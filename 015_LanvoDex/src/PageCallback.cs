/// <summary>
/// Callback invoked with a Page2.
/// </summary>
internal delegate void PageCallback(Page2 page);
