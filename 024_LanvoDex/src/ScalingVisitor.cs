/*
 * Scales layout measurements by a factor fixed when the visitor is built. MeasureWidth finds the
 * widest of a collection of text runs. ScaleMeasure multiplies three values of a LayoutMeasure and
 * stores them in a new MutableTransform2D.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ScalingVisitor : RendererBase
{
    private readonly double factor;
    public ScalingVisitor(double factor) {
        this.factor = factor;
    }

    /// <summary>
    /// Keeps the largest zal() value among the runs, not the sum, and scales only that result. An
    /// empty collection gives 0, and widths 3 and 5 with factor 2 give 10.
    /// </summary>
    public double MeasureWidth(TextRunCollection runs)
    {
        double width = 0;

        foreach (TextRun4 run in runs.__nd4735e3a265e16eee03f5971())
        {
            if (width < run.__n6b86b273ff34fce19d6b804e().
                __n7902699be42c8a8e46fbbb45().zal())
            {
                width = run.__n6b86b273ff34fce19d6b804e().
                    __n7902699be42c8a8e46fbbb45().zal();
            }
        }
        return width * factor;
    }

    /// <summary>
    /// The result is a new object, so the measure passed in is left unchanged.
    /// </summary>
    public LayoutMeasure ScaleMeasure(LayoutMeasure measure)
    {
        MutableTransform2D size = new MutableTransform2D();
        size.alfm(measure.
            __n4b227777d4dd1fc61c6f884f() * factor);
        size.__nef2d127de37b942baad06145(measure.
            __ne7f6c011776e8db7cd330b54() * factor);
        size.alfn(measure.__nef2d127de37b942baad06145() * factor);
        return size;
    }
}
