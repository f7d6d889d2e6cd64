/// <summary>
/// Delegate that receives a MetricRange and a GlyphPointEntry and returns nothing.
/// </summary>
internal delegate void UpdateHandler(MetricRange A_0, GlyphPointEntry A_1);
