/*
 * Lays out one page of a sheet range onto the shared Bounds object and draws its rows, cells,
 * floating blocks and cell images. LayoutPage copies the page's row and column limits into Bounds
 * and walks the rows in order. For each row, LayoutLine positions the row's cells horizontally
 * before output, while LayoutPage advances the vertical cursor Bounds.avvd. PaginateShapes then
 * places blocks and images by summing row heights and column widths from the page's top-left cell.
 * Bounds.avvc and Bounds.avvd serve as the current drawing position, so each must be set before
 * the output call that uses it. MergeStyleRecords is a separate static font-fallback pass over
 * text segments.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class CellRecordWriter4 : CanvasTarget
{
    private void LayoutPage(PageBounds2 A_0)
    {
        float single;
        int num;
        int num1;
        int num2;
        int num3;
        int num4;
        // The page's rows run from akux to akuz and its columns from akuy to akva, both inclusive,
        // as the loop below and the page rectangle in PaginateShapes show.
        int num5 = A_0.akux;
        num = A_0.akuz;
        num1 = A_0.akuy;
        num2 = A_0.akva;
        num3 = num5;
        this.aypc = 0;
        this.Bounds.avuw = num5;
        this.Bounds.avux = num1;
        this.Bounds.avuy = num;
        this.Bounds.avuz = num2;
        this.Bounds.avvy = this.ayou.jsq();
        this.Bounds.avwz();
        this.Bounds.avww();
        this.Bounds.avxa();
        this.Bounds.avxj();
        this.Bounds.avwp = false;
        this.Bounds.avvd = this.aypa;
        this.Bounds.avvc = this.leftOffset;
        this.Bounds.avwk = this.aypi;
        // num4 counts consecutive zero-height rows. The first row of such a run is still laid out
        // and any later ones are skipped. For example, with rows 5, 6 and 7 all zero height, only
        // row 5 is drawn, and the next row with a height resets the count.
        num4 = 0;
        for (num3 = num5; num3 <= num; num3++)
        {
            // The row height is multiplied by aypi[1], the vertical factor that is also used for
            // row positions in PaginateShapes.
            single = (float)this.aypi[1] * (float)this.metrics.GetRowHeight2(num3);
            if (single != 0f)
            {
                num4 = 0;
            }
            else
            {
                num4++;
                if (num4 > 1)
                {
                    continue;
                }
            }
            this.LayoutLine(num3, num5, num1, num, num2);
            // Only rows that were laid out move the vertical cursor down, so skipped zero-height
            // rows leave it unchanged.
            this.Bounds.avvd += single;
        }
        // Blocks and images are placed after all rows, so they are drawn over the cell content.
        A_0 = this.PaginateShapes(A_0, false);
        this.Bounds.avwx(this.leftOffset, this.aypa, this);
        this.Bounds.avwu(this.leftOffset, this.aypa, this);
        this.Bounds.avxb();
        this.Bounds.avxc();
        this.Bounds.avwu(this.leftOffset, this.aypa);
        this.Bounds.avxd();
        this.Bounds.avxk();
    }

    /// <summary>
    /// The returned LayoutIterator carries this writer and the given list. What it yields is
    /// decided by LayoutIterator itself.
    /// </summary>
    private IEnumerable<Block> EnumerateRows(ArrayList A_0)
    {
        CellRecordWriter4.LayoutIterator dd = new CellRecordWriter4.LayoutIterator(-2)
        {
            ayrg = this,
            ayri = A_0
        };
        return dd;
    }

    /// <summary>
    /// When A_1 is true, every block that passes both filters is rendered regardless of its izb
    /// flag. Otherwise each block is rendered at most once, on the first page its cell area
    /// overlaps. The page bounds are returned as received.
    /// </summary>
    private PageBounds2 PaginateShapes(PageBounds2 A_0, bool A_1)
    {
        double num = 0;
        double num1 = 0;
        if (this.aypq != null)
        {
            IEnumerator enumerator = this.aypq.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Block item = (Block)enumerator.Current;
                    if (!LayoutHelper.zoz(item, A_0, this.mode))
                    {
                        continue;
                    }
                    this.Bounds.avvk = null;
                    if (!item.izf().eip())
                    {
                        continue;
                    }
                    num = this.leftOffset;
                    num1 = this.aypa;
                    // The vertical offset sums the heights of the page rows above the block's
                    // first row, izi(). If the block starts above the page, the next loop
                    // subtracts the heights in between instead, giving a negative offset.
                    for (int num2 = A_0.akux; num2 < item.izi(); num2++)
                    {
                        num1 = num1 + this.metrics.GetRowHeightInches(num2) * 72 * this.aypi[1];
                    }
                    if (item.izi() < A_0.akux)
                    {
                        for (int num3 = A_0.akux - 1; num3 >= item.izi(); num3--)
                        {
                            num1 = num1 - this.metrics.GetRowHeightInches(num3) * 72 * this.aypi[1];
                        }
                    }
                    // For these two shape kinds, a "scale" text value that passes the numeric
                    // check and parses as negative shifts the origin. The second pair moves it up
                    // by the shape height in excess of numArray[3]. The first pair moves it left
                    // by the width in excess of numArray[2].
                    if (item.izf().eit() == ShapeKind5.eac || item.izf().eit() == ShapeKind5.eaa)
                    {
                        int[] numArray = item.izf().egj(item.izf().ehm());
                        if (item.izf().ehg().rjm().Count > 1)
                        {
                            TextPair pair = (TextPair)item.izf().ehg().rjm()[1];
                            string lower = pair.Second.ToLower();
                            if (lower.StartsWith("scale"))
                            {
                                string str = lower.Substring(4).Trim();
                                if (TextHelper.ayjs(str) && int.Parse(str) < 0)
                                {
                                    RectangleF rectangleF = item.izf().ela();
                                    num1 = num1 - (rectangleF.Height - numArray[3]);
                                }
                            }
                            pair = (TextPair)item.izf().ehg().rjm()[0];
                            lower = pair.Second.ToLower();
                            if (lower.StartsWith("scale"))
                            {
                                string str1 = lower.Substring(4).Trim();
                                if (TextHelper.ayjs(str1) && int.Parse(str1) < 0)
                                {
                                    RectangleF rectangleF1 = item.izf().ela();
                                    if (rectangleF1.Width > numArray[2])
                                    {
                                        RectangleF rectangleF2 = item.izf().ela();
                                        num = num - (rectangleF2.Width - numArray[2]);
                                    }
                                }
                            }
                        }
                    }
                    this.Bounds.avvd = (float)num1;
                    // The horizontal offset is built the same way as the vertical one, using
                    // column widths and the horizontal factor aypi[0].
                    for (int num4 = A_0.akuy; num4 < item.izh(); num4++)
                    {
                        num = num + this.metrics.GetColumnWidthInches(num4) * 72 * this.aypi[0];
                    }
                    if (item.izh() < A_0.akuy)
                    {
                        for (int num5 = A_0.akuy - 1; num5 >= item.izh(); num5--)
                        {
                            num = num - this.metrics.GetColumnWidthInches(num5) * 72 * this.aypi[0];
                        }
                    }
                    this.Bounds.avvc = (float)num;
                    if (A_1)
                    {
                        this.RenderLocked(item, A_1);
                        continue;
                    }
                    if (item.izb)
                    {
                        continue;
                    }
                    // The block's cell area as a rectangle with columns as x and rows as y,
                    // inclusive on both ends. For example, a block covering rows 3 to 5 and
                    // columns 2 to 4 gives Rectangle(2, 3, 3, 3).
                    Rectangle rectangle = new Rectangle(item.izh(), item.izi(), item.izk() - item.izh() + 1, item.izj() - item.izi() + 1);
                    Rectangle rectangle1 = new Rectangle(A_0.akuy, A_0.akux, A_0.akva - A_0.akuy + 1, A_0.akuz - A_0.akux + 1);
                    if (rectangle1.IntersectsWith(rectangle))
                    {
                        this.RenderLocked(item, A_1);
                        // Marking the block here stops later pages from drawing it again when it
                        // spans a page break.
                        item.izb = true;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        if (this.ayou.jvx() == null || this.ayou.jvx().Count <= 0)
        {
            return A_0;
        }
        for (int i = 0; i < this.ayou.jvx().Count; i++)
        {
            ChartTheme ayou = this.ayou.jvx()[i];
            CellRangeCollection2 images = ayou.xjq();
            // Only image collections whose sheet matches this writer's sheet are drawn.
            if (images.Sheet().juy() != this.ayou.juy())
            {
                continue;
            }
            for (int j = 0; j < images.Count; j++)
            {
                RangeImage image = images[j];
                // An image is drawn only when its anchor cell lies inside the page, with limits
                // inclusive. It is sized to exactly that one cell.
                if (image.Row() < A_0.akux || image.Row() > A_0.akuz || image.Column() < A_0.akuy || image.Column() > A_0.akva)
                {
                    continue;
                }
                num = this.leftOffset;
                num1 = this.aypa;
                for (int num6 = A_0.akux; num6 < image.Row(); num6++)
                {
                    num1 = num1 + this.metrics.GetRowHeightInches(num6) * 72 * this.aypi[1];
                }
                for (int num7 = A_0.akuy; num7 < image.Column(); num7++)
                {
                    num = num + this.metrics.GetColumnWidthInches(num7) * 72 * this.aypi[0];
                }
                float width = (float)(this.metrics.GetColumnWidthInches(image.Column()) * 72 * this.aypi[0]);
                float height = (float)(this.metrics.GetRowHeightInches(image.Row()) * 72 * this.aypi[1]);
                new ShapeGroup();
                ConverterSetting setting = new ConverterSetting();
                // The image is written as EMF into memory and wrapped as image content at the
                // computed cell position.
                setting.ImageFormat = ImageFormat.Emf;
                MemoryStream stream = new MemoryStream();
                image.SaveToStream(stream, setting);
                ImageContent cachedImage = ImageContent.FromStream(new PointF((float)num, (float)num1), new SizeF(width, height), stream);
                this.Bounds.avwx(cachedImage);
            }
        }
        return A_0;
    }

    /// <summary>
    /// A_0 is the row being laid out. A_1 and A_3 are the page's first and last rows, and A_2 and
    /// A_4 its first and last columns.
    /// </summary>
    private void LayoutLine(int A_0, int A_1, int A_2, int A_3, int A_4)
    {
        this.Bounds.avuv = this;
        ArrayList arrayLists = this.LayoutCells(A_0, A_1, A_2, A_3, A_4);
        IEnumerator enumerator = arrayLists.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellRange6 cell = (CellRange6)enumerator.Current;
                float single = this.leftOffset;
                float single1 = 0;
                int num = cell.Column();
                // A negative aspo means the cell's columns extend leftward from Column(). The
                // start is then moved back by ColumnCount() - 1 and clamped at column 0.
                if (cell.aspo < 0)
                {
                    num = cell.Column() - (cell.ColumnCount() - 1);
                    if (num < 0)
                    {
                        num = 0;
                    }
                }
                // single1 is the distance in points from the page's first column to the cell's
                // start column.
                for (int num1 = A_2; num1 < num; num1++)
                {
                    single1 = single1 + (float)this.metrics.GetColumnWidthInches(num1) * 72f * (float)this.aypi[0];
                }
                this.Bounds.avvb = 0f;
                this.Bounds.avve = 0;
                // For a rightward span, each zero-pixel column found extends the loop end by one,
                // so hidden columns do not shorten the visible width. For example, Column 2 and
                // ColumnCount 2 with column 3 hidden sums columns 2, 3 and 4. Every loop stops at
                // column index 16383.
                if (cell.aspo > 0)
                {
                    int num2 = 0;
                    for (int num3 = num; num3 < cell.Column() + cell.ColumnCount() + num2 && num3 <= 16383; num3++)
                    {
                        if (this.metrics.GetColumnWidthPixels(num3) == 0)
                        {
                            num2++;
                        }
                        float aeat = (float)this.metrics.GetColumnWidthInches(num3) * 72f * (float)this.aypi[0];
                        this.Bounds.avvb = this.Bounds.avvb + aeat;
                        this.Bounds.avve = this.Bounds.avve + this.metrics.GetColumnWidthPixels(num3);
                    }
                }
                else
                {
                    // Otherwise the cell covers its start column through Column(), inclusive. Both
                    // the point width (avvb) and the pixel width (avve) are accumulated.
                    for (int num4 = num; num4 <= cell.Column() && num4 <= 16383; num4++)
                    {
                        float aeat1 = (float)this.metrics.GetColumnWidthInches(num4) * 72f * (float)this.aypi[0];
                        this.Bounds.avvb = this.Bounds.avvb + aeat1;
                        this.Bounds.avve = this.Bounds.avve + this.metrics.GetColumnWidthPixels(num4);
                    }
                }
                single = single + single1;
                // aypc is added only when aypn is positive and the page starts beyond column aypn.
                // LayoutPage resets aypc to 0 before the first row.
                if (this.aypn > 0 && A_2 > this.aypn)
                {
                    single = single + (float)this.aypc;
                }
                // When jti() is true, the cell's x position is mirrored inside ayow.Bounds. The
                // cell's right edge is placed as far from the right border as its left edge would
                // be from the left border.
                if (this.ayou.jti())
                {
                    this.Bounds.avvc = this.ayow.Bounds.Right - (single - this.ayow.Bounds.Left) - this.Bounds.avvb + 1f;
                }
                else
                {
                    this.Bounds.avvc = single;
                }
                if (CellRecordWriter4.CanFitCell(this.metrics, cell))
                {
                    this.PrepareCellOutput(cell);
                }
                // The key packs the row above the low 10 bits. For example, row 3, column 5 gives
                // 3 * 1024 + 5 = 3077. The first cell stored for a key is kept.
                int key = (cell.Row() << 10) + cell.Column();
                if (!this.Bounds.avvq.Contains(key))
                {
                    this.Bounds.avvq[key] = cell;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns true only for a non-null, non-dirty cell whose spanned columns have a positive total
    /// pixel width.
    /// </summary>
    private static bool CanFitCell(SheetDataWriter A_0, CellRange6 A_1)
    {
        double num;
        int num1;
        int num2;
        if (A_1 == null)
        {
            return false;
        }
        if (A_1.IsDirty())
        {
            return false;
        }
        num = 0;
        num1 = 0;
        num2 = A_1.Offset();
        // The loop walks ColumnCount() columns from Offset(), stepping by aspo. For example,
        // offset 4, count 3 and aspo -1 sum columns 4, 3 and 2.
        while (num1 < A_1.ColumnCount())
        {
            num = num + A_0.GetColumnWidthPixels(num2);
            num1++;
            num2 = num2 + A_1.aspo;
        }
        if (num <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Makes sure each segment's font can render its text, checked with FontRegistry.aoci. It tries
    /// the workbook's default font, then ChartLayer, and finally falls back to Defaults.axrd
    /// without checking it.
    /// </summary>
    public static void MergeStyleRecords(ArrayList arrayList, Workbook3 sheetObj, string ChartLayer)
    {
        SplitSegment current;
        FontFormat defaultFont;
        FontFormat replacement;
        IEnumerator enumerator = arrayList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                current = (SplitSegment)enumerator.Current;
                // A segment with no owner gets a new format built from the workbook before its
                // font is checked.
                if (current.Owner == null)
                {
                    current.Owner = new FontFormat(sheetObj.acym(), null);
                }
                if (FontRegistry.aoci(current.Owner.FontName(), current.Owner.Style(), current.Text))
                {
                    continue;
                }
                defaultFont = sheetObj.StyleSheet().amhb();
                // The change goes to a copy of the owner, which then replaces it. Any other
                // segment sharing the original format object is left untouched.
                replacement = new FontFormat(sheetObj.acym(), null);
                replacement.CopyFrom(current.Owner);
                if (FontRegistry.aoci(defaultFont.FontName(), current.Owner.Style(), current.Text))
                {
                    replacement.FontName(defaultFont.FontName());
                }
                else if (FontRegistry.aoci(ChartLayer, current.Owner.Style(), current.Text))
                {
                    replacement.FontName(ChartLayer);
                }
                else
                {
                    replacement.FontName(Defaults.axrd);
                }
                current.Owner = replacement;
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
