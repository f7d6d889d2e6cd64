/*
 * Draws a small line chart of the numeric tags of a list of cell descriptors onto a
 * caller-supplied bitmap through a caller-supplied canvas. The constructor works out sizes and
 * calls BuildPoints. BuildPoints classifies the list into a mode, sorts a copy of the tag values
 * to get a range and a base, and turns each item into a Rank: an x position centred in the item's
 * slot and a score measured from the base. Render sets up the canvas transform for that mode,
 * joins consecutive points with line segments, overlays marker dots chosen by the settings flags
 * and may draw a horizontal line. Dispose releases the same bitmap that Render returns.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal class TrendChartRenderer : IDisposable
{
    private SheetContext2 settings;
    private CellDescriptor[] items;
    private Bitmap image;
    private Canvas canvas;
    private int plotWidth;
    private int plotHeight;
    private int totalHeight;
    private int totalWidth;
    /// <summary>
    /// Subtracted from every x position and every score in Render. This class never assigns them,
    /// so they stay 0.
    /// </summary>
    private float offsetX;
    private float offsetY;
    /// <summary>
    /// One Rank per item, in list order. BuildPoints fills it and Render reads it.
    /// </summary>
    private ArrayList points;
    /// <summary>
    /// A sorted copy of the item values. Only its first and last entries feed range, baseValue and
    /// the marker tests.
    /// </summary>
    private float[] values;
    private bool disposed;
    private CalcMode3 mode;
    /// <summary>
    /// The spread between the two ends of the sorted values, used as the divisor for every y
    /// coordinate. If all values are equal it is 0, and the float division then gives infinite or
    /// NaN coordinates rather than an exception.
    /// </summary>
    private float range;
    /// <summary>
    /// Subtracted from each tag so that scores count from the chosen end of the sorted values.
    /// </summary>
    private float baseValue;

    internal TrendChartRenderer(SheetContext2 settings, CellDescriptor[] list, int borderWidth, int borderHeight, Bitmap oldImage, Canvas graphicsObj)
    {
        this.settings = settings;
        this.items = list;
        // This reduces to borderWidth minus round(0.3 * borderWidth / n). For example, width 100
        // and 5 items give 30 - 6 * 4 = 6, so plotWidth is 94.
        this.plotWidth = borderWidth - Convert.ToInt32((double) ((((double) borderWidth) * 0.3) - (((((double) borderWidth) * 0.3) / ((double) list.Length)) * (list.Length - 1))));
        // Leaves 8 pixels, which matches the 4-pixel offset Render adds to each y coordinate.
        this.plotHeight = borderHeight - 8;
        this.totalHeight = borderHeight;
        this.totalWidth = borderWidth;
        this.points = new ArrayList();
        this.values = new float[list.Length];
        this.image = oldImage;
        this.canvas = graphicsObj;
        // All plotting state is built here, so Render can be called directly after construction.
        this.BuildPoints(list);
    }

    private void BuildPoints(CellDescriptor[] list)
    {
        int length = list.Length;
        // The mode decides which end of the sorted values becomes the base and which branch Render
        // draws with. A mode outside the three cases below adds no points.
        this.mode = SortHelpers.ClassifyRecords(list);
        CellDescriptor item = null;
        // Integer division gives each item an equal slot. For example, width 100 and 4 items give
        // step 25, and an empty list divides by zero here.
        int step = this.totalWidth / length;
        for (int index = 0; index < length; index++)
        {
            item = list[index];
            // An item whose text matches this fixed token counts as 0. Every other item needs a
            // Tag that Convert.ToSingle can turn into a float, or the call throws.
            if (string.Equals(item.ToString(), RecordTableEnumerator.b("h7Fal<AkB;Is>Io=Mu<|f6yc5tc4ic4pb4hb2jb2og2xe3me2hb2", 7), StringComparison.InvariantCultureIgnoreCase))
            {
                this.values[index] = 0f;
            }
            else
            {
                this.values[index] = Convert.ToSingle(item.Tag);
            }
        }
        // Only the two ends of the sorted array are read afterwards: range, baseValue and the
        // marker tests in Render.
        SortHelpers.SortFloats(this.values);
        switch (this.mode)
        {
            case CalcMode3.Decreasing:
            {
                // Decreasing and Inverted use the first entry minus the last as range and the last
                // entry as base. Increasing uses the reverse.
                this.range = this.values[0] - this.values[this.values.Length - 1];
                this.baseValue = this.values[this.values.Length - 1];
                for (int n = 1; n <= length; n++)
                {
                    Rank point = new Rank();
                    // This centres the point in its slot. With step 25, integer step/2 is 12, so
                    // the positions are 13, 38, 63 and 88.
                    point.Position = Convert.ToSingle((step * n) - (step / 2));
                    // An item that IsKnownToken rejects gets a fixed score of 1, even though its
                    // tag still went into values above.
                    if (SortHelpers.IsKnownToken(list[n - 1]))
                    {
                        point.Score = Convert.ToSingle(list[n - 1].Tag) - this.values[length - 1];
                    }
                    else
                    {
                        point.Score = 1f;
                    }
                    this.points.Add(point);
                }
                break;
            }
            case CalcMode3.Increasing:
            {
                this.range = this.values[this.values.Length - 1] - this.values[0];
                this.baseValue = this.values[0];
                for (int i = 1; i <= length; i++)
                {
                    Rank point = new Rank();
                    point.Position = Convert.ToSingle((step * i) - (step / 2));
                    if (SortHelpers.IsKnownToken(list[i - 1]))
                    {
                        point.Score = Convert.ToSingle(list[i - 1].Tag) - this.values[0];
                    }
                    else
                    {
                        point.Score = 1f;
                    }
                    this.points.Add(point);
                }
                break;
            }
            case CalcMode3.Inverted:
            {
                this.range = this.values[0] - this.values[length - 1];
                this.baseValue = this.values[length - 1];
                for (int j = 1; j <= length; j++)
                {
                    Rank point = new Rank();
                    point.Position = Convert.ToSingle((step * j) - (step / 2));
                    if (SortHelpers.IsKnownToken(list[j - 1]))
                    {
                        point.Score = Convert.ToSingle(list[j - 1].Tag) - this.values[length - 1];
                    }
                    else
                    {
                        point.Score = 1f;
                    }
                    this.points.Add(point);
                }
                break;
            }
        }
    }

    internal Bitmap Render()
    {
        float baseline = 0f;
        switch (this.mode)
        {
            case CalcMode3.Decreasing:
                this.canvas.TranslateTransform(0f, 0f);
                // The baseline is only drawn at the end of Render, and only for Decreasing. It is
                // the last sorted value scaled to plotHeight, measured up from the bottom and then
                // shifted by the 4-pixel margin.
                baseline = (this.plotHeight - Math.Abs((float) ((this.plotHeight * this.values[this.values.Length - 1]) / this.range))) + 4f;
                break;

            case CalcMode3.Increasing:
                this.canvas.TranslateTransform(0f, 0f);
                baseline = Math.Abs((float) ((this.plotHeight * this.values[this.values.Length - 1]) / this.range)) + 4f;
                break;

            case CalcMode3.Inverted:
                // A 180-degree rotation combined with a horizontal mirror is a vertical mirror.
                // The shift by totalHeight then offsets that mirrored space.
                this.canvas.RotateTransform(180f);
                this.canvas.TranslateTransform(0f, 0f);
                this.canvas.ScaleTransform(-1f, 1f);
                this.canvas.TranslateTransform(0f, (-this.totalHeight));
                baseline = Math.Abs((float) ((this.plotHeight * this.values[this.values.Length - 1]) / this.range)) + 4f;
                break;
        }

        Rank previous = new Rank();
        // Starting previous at the first point makes the first segment zero-length, so the first
        // pass only places that point's dots.
        previous.Position = ((Rank) this.points[0]).Position;
        previous.Score = ((Rank) this.points[0]).Score;
        foreach (Rank current in this.points)
        {
            // A new pen is created for each point and disposed at the end of the pass.
            Pen pen = new Pen(Color.FromArgb(0xff, this.settings.GetShadowColor().Color));
            switch (this.mode)
            {
                case CalcMode3.Decreasing:
                {
                    float x1 = previous.Position - this.offsetX;
                    // Scores grow downward from the bottom. For example, with plotHeight 42, range
                    // 10 and score 5: 42 * 5 / 10 = 21, 21 - 4 = 17, and y = 42 - 17 = 25. Score 0
                    // lands at 46.
                    float y1 = this.plotHeight - ((this.plotHeight * (previous.Score - this.offsetY) * (1f / this.range)) - 4f);
                    float x2 = current.Position - this.offsetX;
                    float y2 = this.plotHeight - ((this.plotHeight * (current.Score - this.offsetY) * (1f / this.range)) - 4f);
                    // Each marker is a 3-by-3 dot with its corner just left of and above the
                    // segment end.
                    float dotX = x2 - 1f;
                    float dotY = y2 - 2f;
                    float dotSize = 3f;
                    this.canvas.DrawLine(pen, x1, y1, x2, y2);
                    // Every dot fills the same rectangle, so a later fill paints over an earlier
                    // one. The order of these tests sets which colour wins, and that order differs
                    // between the three modes.
                    if (this.settings.GetHasGradient())
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetTextColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasBorder() && current.Equals(this.points[0]))
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetPatternColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasPattern() && current.Equals(this.points[this.points.Count - 1]))
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetGradientColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    // In this mode the score is compared with the end-value difference as an exact
                    // float.
                    if (this.settings.GetIsLocked() && Convert.ToSingle((float) (this.values[0] - this.baseValue)) == current.Score)
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetBackgroundColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasBackground() && Convert.ToSingle((float) (this.values[this.values.Length - 1] - this.baseValue)) == current.Score)
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetFontColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasFontColor() && current.Score < 0f)
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetBorderColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    break;
                }
                case CalcMode3.Increasing:
                {
                    float x1 = previous.Position - this.offsetX;
                    // Same scale without the flip: score 5 gives 42 * 5 / 10 + 4 = 25, and score 0
                    // gives 4.
                    float y1 = ((this.plotHeight * (previous.Score - this.offsetY)) / this.range) + 4f;
                    float x2 = current.Position - this.offsetX;
                    float y2 = ((this.plotHeight * (current.Score - this.offsetY)) / this.range) + 4f;
                    this.canvas.DrawLine(pen, x1, y1, x2, y2);
                    float dotX = x2 - 1f;
                    float dotY = y2 - 2f;
                    float dotSize = 3f;
                    if (this.settings.GetHasGradient())
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetTextColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasFontColor() && current.Score < 0f)
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetBorderColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasBorder() && current.Equals(this.points[0]))
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetPatternColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    // In this mode both sides are rounded to int before comparing, so nearby
                    // scores can match. For example, 4.6 and 5.2 both become 5.
                    if (this.settings.GetIsLocked() && Convert.ToInt32((float) (this.values[this.values.Length - 1] - this.baseValue)) == Convert.ToInt32(current.Score))
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetBackgroundColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasPattern() && current.Equals(this.points[this.points.Count - 1]))
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetGradientColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasBackground() && Convert.ToInt32((float) (this.values[0] - this.baseValue)) == Convert.ToInt32(current.Score))
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetFontColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    break;
                }
                case CalcMode3.Inverted:
                {
                    float x1 = previous.Position - this.offsetX;
                    // Same as the Increasing formula. The vertical mirror comes from the canvas
                    // transform set above.
                    float y1 = (this.plotHeight * (previous.Score - this.offsetY) * (1f / this.range)) + 4f;
                    float x2 = current.Position - this.offsetX;
                    float y2 = (this.plotHeight * (current.Score - this.offsetY) * (1f / this.range)) + 4f;
                    float dotX = x2 - 1f;
                    float dotY = y2 - 2f;
                    float dotSize = 3f;
                    this.canvas.DrawLine(pen, x1, y1, x2, y2);
                    if (this.settings.GetHasGradient())
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetTextColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasBorder() && current.Equals(this.points[0]))
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetPatternColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasPattern() && current.Equals(this.points[this.points.Count - 1]))
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetGradientColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetIsLocked() && Convert.ToInt32((float) (this.values[0] - this.baseValue)) == Convert.ToInt32(current.Score))
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetBackgroundColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasBackground() && Convert.ToInt32((float) (this.values[this.values.Length - 1] - this.baseValue)) == Convert.ToInt32(current.Score))
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetFontColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    if (this.settings.GetHasFontColor() && current.Score < 0f)
                    {
                        this.canvas.FillEllipse(new SolidBrush(Color.FromArgb(0xff, this.settings.GetBorderColor().Color)), dotX, dotY, dotSize, dotSize);
                    }
                    break;
                }
            }
            pen.Dispose();
            // Each segment runs from the previous point to the current one.
            previous = current;
        }

        // The horizontal reference line is drawn only in Decreasing mode, at the baseline computed
        // before the loop.
        if (this.settings.GetHasLine() && this.mode == CalcMode3.Decreasing)
        {
            Pen linePen = new Pen(Color.FromArgb(0xff, this.settings.GetLineColor().Color), 0.5f);
            this.canvas.DrawLine(linePen, 0f, baseline, this.totalWidth, baseline);
            linePen.Dispose();
        }
        this.settings.GetHasShadow();
        // This is the bitmap passed to the constructor. Dispose later disposes it, so callers must
        // finish with it first.
        return this.image;
    }

    public void Dispose()
    {
        this.Dispose10(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// With disposing true (from Dispose), the bitmap is released and the canvas's Paint is called.
    /// The disposed flag turns any repeat call into a no-op.
    /// </summary>
    protected virtual void Dispose10(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        if (disposing)
        {
            this.image.Dispose();
            this.canvas.Paint();
        }
        this.disposed = true;
    }

    ~TrendChartRenderer()
    {
        // The finalizer passes false, so the bitmap and canvas are not touched here.
        this.Dispose10(false);
    }
}
