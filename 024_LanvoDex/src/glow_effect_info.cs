/// <summary>
/// Callback that receives a RenderingOptions value and returns nothing.
/// </summary>
internal delegate void GlyphPayload(RenderingOptions e);
