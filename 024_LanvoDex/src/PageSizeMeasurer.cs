/*
 * Overrides the renderer's measuring step so that a FinalMeasure calculator built from inherited
 * state computes the result.
 */
using System.Drawing;

internal class PageSizeMeasurer : ImageRenderer
{
    public PageSizeMeasurer(ByteArrayStream stream, PlayerOptions options) : base(stream, options)
    {

    }

    protected override ElementNode3 __n5feceb66ffc86f38d952786c(SizeF size, MeasureOptions options)
    {
        IMeasureCalculator calculator = new FinalMeasure(kqo(), kqm);
        // The calculator receives the requested size and a value taken from the options.
        return calculator.kou(size, options.ajzm());
    }
}
