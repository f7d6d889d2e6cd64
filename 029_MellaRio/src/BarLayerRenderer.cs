/*
 * Draws one horizontal bar whose length shows where a value from Series falls between two bounds,
 * and fills it with a gradient. The base helper computes the bounds from Options. The bar width is
 * a fraction of the cell, clamped to a percentage span from Options, and the fill runs from an
 * Options color to white.
 */
using System.Collections;
using System.Drawing;

internal class BarLayerRenderer : BarRendererBase
{
    internal ArrayFormulaBlock Options;

    internal StorageRouter Context;

    internal EvaluationContext2 Series;

    internal CellRange5 Formatter;

    public BarLayerRenderer(ArrayFormulaBlock options, StorageRouter context, EvaluationContext2 series, CellRange5 formatter)
    {
        Options = options;
        Context = context;
        Series = series;
        Formatter = formatter;
    }

    public override BarLayer __n5feceb66ffc86f38d952786c(RectangleF bounds, double[] values, Alignment2 alignment)
    {
        try
        {
            // Whatever their order, lmk equal to num gives fraction 1 and lmk equal to num2 gives
            // fraction 0.
            double num = BarRendererBase.__n5feceb66ffc86f38d952786c(Series, Options.aylp(), Formatter, Context);
            double num2 = BarRendererBase.__n5feceb66ffc86f38d952786c(Series, Options.ayli(), Formatter, Context);
            float num3 = 0f;
            // With num2 = 0, num = 200 and lmk = 50 the fraction is 0.25. Equal bounds skip the
            // division: the fraction is 0.5 if lmk matches them, 1 if lmk is above, and otherwise
            // stays 0.
            if (num != num2)
            {
                num3 = (float)((Series.lmk() - num2) / (num - num2));
            }
            else if (Series.lmk() == num)
            {
                num3 = 0.5f;
            }
            else if (Series.lmk() > num)
            {
                num3 = 1f;
            }

            // Maps the fraction into the span ayls..aylt and scales it to 0..1. With ayls = 10,
            // aylt = 90 and fraction 0.25 this gives (20 + 10) / 100 = 0.3.
            num3 = (num3 * (Options.aylt() - Options.ayls()) + Options.ayls()) / 100f;

            // A value of lmk outside the bounds gives a fraction below 0 or above 1, so the result
            // is clamped. The lower clamp runs last and wins if aylt is below ayls.
            if (num3 > Options.aylt() / 100f)
            {
                num3 = Options.aylt() / 100f;
            }

            if (num3 < Options.ayls() / 100f)
            {
                num3 = Options.ayls() / 100f;
            }

            Color color = Color.FromArgb(255, Options.aylq());
            Color color2 = Color.FromArgb(255, 255, 255, 255);
            // The bar starts at the cell's left edge, is inset one unit at top and bottom, and is
            // as wide as the clamped fraction of the cell.
            RectangleF rectangleF = new RectangleF(new PointF(bounds.Location.X, bounds.Location.Y + 1f), new SizeF(bounds.Width * num3, bounds.Height - 2f));
            ArrayList arrayList2 = GradientFactory.axcg(color, color2, rectangleF, (FillOptions)5, 1);
            BarLayer barLayer = new BarLayer();
            // The shape covering the whole rectangle goes in first, and the gradient shapes from
            // axcg are appended after it in list order.
            barLayer.__nad48ff99415b2f007dc35b7e(new BarShape(rectangleF));
            {
                System.Collections.IEnumerator enumerator = arrayList2.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        BarShape shape = (BarShape)enumerator.Current;
                        ((IElementContainer)barLayer).__n7b1a278f5abe8e9da907fc9c(shape);
                    }
                }
                finally
                {
                    System.IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }

            return barLayer;
        }
        catch
        {
            // Any failure yields null instead of a layer, so callers must handle a missing bar.
            return null;
        }
    }

    public override bool __n5feceb66ffc86f38d952786c()
    {
        return Options.aylu();
    }
}
