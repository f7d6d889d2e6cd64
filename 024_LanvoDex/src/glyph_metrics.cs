/// <summary>
/// Callback that computes an int result from a RenderingOptions value.
/// </summary>
internal delegate int GlyphMetrics2(RenderingOptions options);
