/*
 * Draws one bar per input token through a Canvas and returns the bitmap that was handed to the
 * constructor. The constructor records the sizes and calls BuildSegments, which reads each token
 * as a float, sorts a copy of the values, gets an Ordering from SortingHelpers and creates one
 * Segment per token in input order. Render uses that Ordering to choose its setup calls, how tall
 * each bar is and where it starts, then paints each bar in a base colour and paints theme-selected
 * highlight colours over it. The intended order is construct, Render, then Dispose; Dispose also
 * disposes the returned bitmap.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

class TrendChartRenderer : IDisposable
{
    // Fields
    private ColorTheme theme;
    private Bitmap bitmap;
    private Canvas context;
    private int columnsWidth;
    /// <summary>
    /// Bar heights are scaled into this span, which is the image height minus 8. Bars in the
    /// MinToMax and MaxToMin orderings are drawn from y = 4, which leaves 4 pixels above and below.
    /// </summary>
    private int plotHeight;
    private int imageHeight;
    private int imageWidth;
    /// <summary>
    /// Holds one Segment per token, in token order; BuildSegments fills it once and Render only
    /// reads it.
    /// </summary>
    private ArrayList segments;
    /// <summary>
    /// Holds the token values as floats and is sorted in place, so its index order no longer
    /// matches the tokens; later code reads only its first and last entries.
    /// </summary>
    private float[] values;
    private bool disposed;
    private Ordering ordering;
    /// <summary>
    /// BuildSegments sets valueRange and minimum from the ends of the sorted values; the MinMaxSame
    /// branch never assigns minimum, so it keeps its default of 0.
    /// </summary>
    private float valueRange;
    private float minimum;

    // Methods
    internal TrendChartRenderer(ColorTheme theme, FormatToken[] tokens, int width, int height, Bitmap bitmap, Canvas context)
    {
        this.theme = theme;
        // For width 100 and 4 tokens: 30 - 30/4*3 = 7.5, which Convert.ToInt32 rounds to 8, giving
        // 92. With zero tokens the division yields infinity and the conversion throws, so tokens
        // must be non-empty.
        this.columnsWidth = width - Convert.ToInt32((((double)width) * 0.3) - (((((double)width) * 0.3) / ((double)tokens.Length)) * (tokens.Length - 1)));
        this.plotHeight = height - 8;
        this.imageHeight = height;
        this.imageWidth = width;
        this.segments = new ArrayList();
        this.values = new float[tokens.Length];
        this.bitmap = bitmap;
        this.context = context;
        // This call must stay last, because BuildSegments reads imageWidth and the values array
        // assigned above.
        this.BuildSegments(tokens);
    }

    private void BuildSegments(FormatToken[] tokens)
    {
        int count = tokens.Length;
        this.ordering = SortingHelpers.ComputeRanks(tokens);
        // Integer division: width 100 and 3 tokens give a step of 33, and the remainder is
        // dropped.
        int step = this.imageWidth / count;
        FormatToken token = null;
        for (int index = 0; index < count; index++)
        {
            token = tokens[index];
            // A token whose text matches this string counts as 0. Every other token goes through
            // Convert.ToSingle, which throws if its Value cannot be converted.
            if (string.Equals(token.ToString(), CellsColor.b("", 4), StringComparison.InvariantCultureIgnoreCase))
            {
                this.values[index] = 0f;
            }
            else
            {
                this.values[index] = Convert.ToSingle(token.Value);
            }
        }
        // Only the copy is sorted. The loops below read tokens[i - 1], so bars keep their input
        // order while valueRange and minimum come from the sorted ends.
        SortingHelpers.QuickSort(this.values);
        switch (this.ordering)
        {
            case Ordering.MinToMax:
                this.valueRange = Convert.ToInt32(this.values[this.values.Length - 1] - this.values[0]);
                this.minimum = this.values[0];
                // The loop index is 1-based, which puts aanu at the centre of its slot: with a
                // step of 25, i = 1 gives 25 - 12 = 13 and i = 2 gives 38.
                for (int i = 1; i <= count; i++)
                {
                    Segment segment = new Segment();
                    segment.aanu = Convert.ToSingle((step * i) - (step / 2));
                    if (SortingHelpers.IsReservedName(tokens[i - 1]))
                    {
                        // aanv becomes an offset from values[0]. With values[0] = 3, a last value
                        // of 7 and tokens 3, 7, 5, valueRange is 4 and the aanv values are 0, 4
                        // and 2.
                        segment.aanv = Convert.ToSingle(tokens[i - 1].Value) - this.values[0];
                    }
                    else
                    {
                        // A token that fails IsReservedName gets a fixed aanv of 1 rather than its
                        // own value.
                        segment.aanv = 1f;
                    }
                    this.segments.Add(segment);
                }
                break;

            case Ordering.MaxToMin:
                this.valueRange = this.values[0] - this.values[count - 1];
                this.minimum = this.values[count - 1];
                for (int j = 1; j <= count; j++)
                {
                    Segment segment = new Segment();
                    segment.aanu = Convert.ToSingle((step * j) - (step / 2));
                    if (SortingHelpers.IsReservedName(tokens[j - 1]))
                    {
                        segment.aanv = Convert.ToSingle(tokens[j - 1].Value) - this.values[count - 1];
                    }
                    else
                    {
                        segment.aanv = 1f;
                    }
                    this.segments.Add(segment);
                }
                break;

            case Ordering.MinMaxSame:
                this.valueRange = this.values[0] - this.values[this.values.Length - 1];
                // MinMaxSame keeps each raw value in aanv, so its sign survives, and
                // FillFromBaseline later draws negative values on the other side of the baseline.
                for (int k = 1; k <= count; k++)
                {
                    Segment segment = new Segment();
                    segment.aanu = Convert.ToSingle((step * k) - (step / 2));
                    if (SortingHelpers.IsReservedName(tokens[k - 1]))
                    {
                        segment.aanv = Convert.ToSingle(tokens[k - 1].Value);
                    }
                    else
                    {
                        segment.aanv = 1f;
                    }
                    this.segments.Add(segment);
                }
                break;
        }
    }

    internal Bitmap Render()
    {
        // The baseline is computed identically in all three branches but is read only by the
        // MinMaxSame drawing and the line drawn after the loop.
        float baseline = 0f;
        this.context.__n5feceb66ffc86f38d952786c(SmoothingMode.HighQuality);
        switch (this.ordering)
        {
            case Ordering.MinToMax:
                this.context.__n4e07408562bedb8b60ce05c1(0f, 0f);
                baseline = Math.Abs((float)((((float)this.plotHeight) * this.values[this.values.Length - 1]) / this.valueRange)) + 4f;
                break;

            case Ordering.MaxToMin:
                // The MaxToMin and MinMaxSame branches make the same four context calls before any
                // bar is drawn; MinToMax makes only the (0, 0) call.
                this.context.__n5feceb66ffc86f38d952786c(180f);
                this.context.__n4e07408562bedb8b60ce05c1(0f, 0f);
                this.context.__n6b86b273ff34fce19d6b804e(-1f, 1f);
                this.context.__n4e07408562bedb8b60ce05c1(0f, (float)(-this.imageHeight));
                baseline = Math.Abs((float)((((float)this.plotHeight) * this.values[this.values.Length - 1]) / this.valueRange)) + 4f;
                break;

            case Ordering.MinMaxSame:
                this.context.__n5feceb66ffc86f38d952786c(180f);
                this.context.__n4e07408562bedb8b60ce05c1(0f, 0f);
                this.context.__n6b86b273ff34fce19d6b804e(-1f, 1f);
                this.context.__n4e07408562bedb8b60ce05c1(0f, (float)(-this.imageHeight));
                baseline = Math.Abs((float)((((float)this.plotHeight) * this.values[this.values.Length - 1]) / this.valueRange)) + 4f;
                break;
        }
        new Segment();
        // Bars take 70% of the width and gaps take 30%. For width 100 and 4 bars: barWidth is
        // 17.5, gap is 7.5 and offset is 3.75. The bars start at 3.75, 28.75, 53.75 and 78.75, and
        // the last one ends 3.75 from the right edge.
        float offset = Convert.ToSingle(((((double)this.imageWidth) * 0.3) - (((((double)this.imageWidth) * 0.3) / ((double)this.segments.Count)) * (this.segments.Count - 1))) / 2.0);
        float barWidth = Convert.ToSingle((((double)this.imageWidth) * 0.7) / ((double)this.segments.Count));
        float gap = Convert.ToSingle((((double)this.imageWidth) * 0.3) / ((double)this.segments.Count));
        int index = 0;
        foreach (Segment segment in this.segments)
        {
            float left = offset + ((gap + barWidth) * index);
            float barHeight;
            switch (this.ordering)
            {
                case Ordering.MinToMax:
                    // The +1 keeps the lowest bar visible. With plotHeight 20 and valueRange 4, an
                    // aanv of 4 gives a height of 21 and an aanv of 0 gives 1.
                    barHeight = Math.Abs((float)(((this.plotHeight * segment.aanv) / this.valueRange) + 1f));
                    // Each enabled fill paints the same rectangle over the previous one, so the
                    // order of these checks decides which colour shows when several conditions
                    // hold for one bar.
                    if (this.theme.mzd())
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.mze().Color)), left, 4f, barWidth, barHeight);
                    }
                    this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.mzf().Color)), left, 4f, barWidth, barHeight);
                    if (this.theme.myy() && (segment.aanv < 0f))
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.myu().Color)), left, 4f, barWidth, barHeight);
                    }
                    if (this.theme.myz() && segment.Equals(this.segments[0]))
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.mzb().Color)), left, 4f, barWidth, barHeight);
                    }
                    // The comparison uses offsets rounded to integers, so a bar matches an extreme
                    // whenever its aanv rounds to the same whole number.
                    if (this.theme.myr() && (Convert.ToInt32(this.values[0] - this.minimum) == Convert.ToInt32(segment.aanv)))
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.myt().Color)), left, 4f, barWidth, barHeight);
                    }
                    if (this.theme.mzc() && segment.Equals(this.segments[this.segments.Count - 1]))
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.mza().Color)), left, 4f, barWidth, barHeight);
                    }
                    if (this.theme.myv() && (Convert.ToInt32(this.values[this.values.Length - 1] - this.minimum) == Convert.ToInt32(segment.aanv)))
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.myx().Color)), left, 4f, barWidth, barHeight);
                    }
                    break;

                case Ordering.MaxToMin:
                    barHeight = Math.Abs((float)(((this.plotHeight * segment.aanv) / this.valueRange) + 1f));
                    if (this.theme.mzd())
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.mze().Color)), left, 0f, barWidth, barHeight);
                    }
                    this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.mzf().Color)), left, 4f, barWidth, barHeight);
                    // In this branch the checks run in a different order from MinToMax, and the
                    // negative-value fill comes last, so it wins over the other colours.
                    if (this.theme.myz() && segment.Equals(this.segments[0]))
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.mzb().Color)), left, 4f, barWidth, barHeight);
                    }
                    if (this.theme.mzc() && segment.Equals(this.segments[this.segments.Count - 1]))
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.mza().Color)), left, 4f, barWidth, barHeight);
                    }
                    if (this.theme.myr() && (Convert.ToInt32(this.values[0] - this.minimum) == Convert.ToInt32(segment.aanv)))
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.myt().Color)), left, 4f, barWidth, barHeight);
                    }
                    if (this.theme.myv() && (Convert.ToInt32(this.values[this.values.Length - 1] - this.minimum) == Convert.ToInt32(segment.aanv)))
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.myx().Color)), left, 4f, barWidth, barHeight);
                    }
                    if (this.theme.myy() && (segment.aanv < 0f))
                    {
                        this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.FromArgb(0xff, this.theme.myu().Color)), left, 4f, barWidth, barHeight);
                    }
                    break;

                case Ordering.MinMaxSame:
                    // There is no +1 here. With plotHeight 20, values[0] = 6 and a last value of
                    // -2, valueRange is 8 and the baseline is 9. A value of 6 gets height 15,
                    // drawn downward from y = 9, and -2 gets height 5, filling y = 4 to 9.
                    barHeight = Math.Abs((float)(this.plotHeight * (segment.aanv / this.valueRange)));
                    if (segment.aanv < 0f)
                    {
                        barHeight = Math.Abs((float)((this.plotHeight * segment.aanv) / this.valueRange));
                    }
                    if (this.theme.mzd())
                    {
                        this.FillFromBaseline(Color.FromArgb(0xff, this.theme.mze().Color), left, baseline, barWidth, barHeight, segment.aanv);
                    }
                    this.FillFromBaseline(Color.FromArgb(0xff, this.theme.mzf().Color), left, baseline, barWidth, barHeight, segment.aanv);
                    if (this.theme.myz() && segment.Equals(this.segments[0]))
                    {
                        this.FillFromBaseline(Color.FromArgb(0xff, this.theme.mzb().Color), left, baseline, barWidth, barHeight, segment.aanv);
                    }
                    if (this.theme.mzc() && segment.Equals(this.segments[this.segments.Count - 1]))
                    {
                        this.FillFromBaseline(Color.FromArgb(0xff, this.theme.mza().Color), left, baseline, barWidth, barHeight, segment.aanv);
                    }
                    // The unrounded extreme is compared with the bar value rounded to an integer,
                    // so a match requires values[0] to be a whole number.
                    if (this.theme.myr() && (Convert.ToSingle(this.values[0]) == Convert.ToInt32(segment.aanv)))
                    {
                        this.FillFromBaseline(Color.FromArgb(0xff, this.theme.myt().Color), left, baseline, barWidth, barHeight, segment.aanv);
                    }
                    if (this.theme.myv() && (Convert.ToSingle(this.values[this.values.Length - 1]) == Convert.ToInt32(segment.aanv)))
                    {
                        this.FillFromBaseline(Color.FromArgb(0xff, this.theme.myx().Color), left, baseline, barWidth, barHeight, segment.aanv);
                    }
                    if (this.theme.myy() && (segment.aanv < 0f))
                    {
                        this.FillFromBaseline(Color.FromArgb(0xff, this.theme.myu().Color), left, baseline, barWidth, barHeight, segment.aanv);
                    }
                    break;
            }
            index++;
        }
        // The optional baseline line spans the full image width, and only the MinMaxSame ordering
        // draws it.
        if (this.theme.mzi() && (this.ordering == Ordering.MinMaxSame))
        {
            Pen pen = new Pen(Color.FromArgb(0xff, this.theme.mzg().Color), 0.5f);
            this.context.__n6b86b273ff34fce19d6b804e(pen, 0f, baseline, (float)this.imageWidth, baseline);
            pen.Dispose();
        }
        this.theme.myw();
        // This is the same bitmap passed to the constructor. Dispose disposes it, so callers must
        // finish using it before disposing the renderer.
        return this.bitmap;
    }

    private void FillFromBaseline(Color color, float left, float baseline, float barWidth, float barHeight, float value)
    {
        // A non-negative value extends barHeight from the baseline. A negative value gets a
        // rectangle of the same height that ends at the baseline on the other side.
        if (value >= 0f)
        {
            this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(color), left, baseline, barWidth, barHeight);
        }
        else
        {
            this.context.__n6b86b273ff34fce19d6b804e(new SolidBrush(color), left, baseline - barHeight, barWidth, Math.Abs(barHeight));
        }
    }

    public void Dispose()
    {
        this.Dispose5(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose5(bool disposing)
    {
        // The disposed flag makes repeated calls do nothing, so Dispose followed by finalization
        // or a second Dispose releases nothing twice.
        if (!this.disposed)
        {
            // The bitmap and the context are released only on the Dispose path. The finalizer
            // passes false and leaves them alone, because other managed objects may already have
            // been finalized by then.
            if (disposing)
            {
                this.bitmap.Dispose();
                this.context.__n59e19706d51d39f66711c265();
            }
            this.disposed = true;
        }
    }

    ~TrendChartRenderer()
    {
        this.Dispose5(false);
    }
}
