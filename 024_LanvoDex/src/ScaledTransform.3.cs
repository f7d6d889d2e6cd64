/// <summary>
/// Multiplies sizes by a fixed factor given at construction. GetScaledMaximum takes the largest
/// zbj() value among the items' parts and scales it; because it starts from 0, an empty list or
/// all-negative values give 0. Scale copies three values of a size into a new LayoutMetrics, each
/// multiplied by the factor.
/// </summary>
internal class ScaledTransform : ScaleBase
{
    public ScaledTransform(double scale)
    {
        this.scale = scale;
    }

    public double GetScaledMaximum(ItemListBase items)
    {
        double maximum = 0.0;
        foreach (IDocumentPart part in items.__nd4735e3a265e16eee03f5971())
        {
            if (maximum < part.Part().__n7902699be42c8a8e46fbbb45().zbj())
            {
                maximum = part.Part().__n7902699be42c8a8e46fbbb45().zbj();
            }
        }
        return maximum * this.scale;
    }

    public Dimensions Scale(Dimensions size)
    {
        LayoutMetrics metrics = new LayoutMetrics();
        metrics.algh(size.__n4b227777d4dd1fc61c6f884f() * this.scale);
        metrics.__nef2d127de37b942baad06145(size.__ne7f6c011776e8db7cd330b54() * this.scale);
        metrics.algi(size.__nef2d127de37b942baad06145() * this.scale);
        return metrics;
    }

    private readonly double scale;
}
