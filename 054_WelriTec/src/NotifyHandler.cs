/// <summary>
/// Callback that receives a sender together with a PageLayoutCache.
/// </summary>
internal delegate void NotifyHandler(object sender, PageLayoutCache cache);
