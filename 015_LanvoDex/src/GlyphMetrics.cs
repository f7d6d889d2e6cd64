/// <summary>
/// Holds a float Scale and sixteen numbered short metric fields, with no logic.
/// </summary>
internal class GlyphMetrics
{
    public float Scale;
    public short Metric1, Metric2, Metric3, Metric4, Metric5, Metric6, Metric7;
    public short Metric8, Metric9, Metric10, Metric11, Metric12, Metric13;
    public short Metric14, Metric15, Metric16;
}
