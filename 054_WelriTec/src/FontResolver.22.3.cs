/*
 * Decides how table cell borders meet, and draws page backgrounds and watermarks. The four
 * ShouldDraw*Border methods compare a cell's border on one side with the touching border of the
 * neighbouring cell, and fall back to a line width from BorderStyleInfo when only one side has a
 * border. Helpers alongside them find merged cells, aligned cells and enclosing rows. Page drawing
 * takes one of two output paths: when UsePsCoversion() is true it hands shapes to
 * GetFileRenderer(), otherwise it paints through GetWorkingFileGraphics(). MeasureSectionEdges
 * fills the leftBorderX and rightBorderX fields only while both still hold float.MinValue.
 */
using System.Drawing;

using WelriTec.Documents;
using WelriTec;

internal partial class FontResolver : PageLayouter, System.IDisposable
{
    #region Internal Methods
    /// <summary>
    /// Checks whether a vertically merged cell continues down to the last row of its table.
    /// </summary>
    /// <param name="cell">Cell.</param>
    /// <param name="index">Row index of the cell.</param>
    /// <returns>True when the merged cell reaches the last row.</returns>
    private bool HasVerticallyMergedCell(TableCell cell, int index)
    {
        // A null cell or a negative row index leaves nothing to follow, so the result is false.
        if (cell == null || index < 0)
            return false;
        // A cell that is not part of a vertical merge cannot reach the last row.
        if (cell.CellFormat.VerticalMerge == CellMerge.None)
            return false;
        // The cell's position in its row is reused to look up the same position in each row below.
        int cellIndex = cell.GetCellIndex();
        Table ownerTable = cell.OwnerRow.OwnerTable;
        TableRow lastRow = ownerTable.Rows.LastItem as TableRow;
        // Rows whose cell at that position is not merged are skipped rather than ending the
        // search, so the result is true once the last row's cell there is merged. Example: with
        // four rows and index 1, rows 2 and 3 are checked, and true comes back only if row 3's
        // cell is merged.
        for (int i = index + 1; i < ownerTable.Rows.Count; i++)
        {
            TableRow currentRow = ownerTable.Rows[i];
            // A shorter row with no cell at this position ends the search with false.
            if (cellIndex >= currentRow.Cells.Count)
                return false;
            TableCell cur = currentRow.Cells[cellIndex];
            if (cur.CellFormat.VerticalMerge == CellMerge.None)
                continue;
            if (currentRow == lastRow)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Records the x positions of the section's left and right page borders.
    /// </summary>
    /// <param name="section">Section.</param>
    /// <param name="drawingPage">Layout item on the page.</param>
    private void MeasureSectionEdges(Section section, LayoutItem drawingPage)
    {
        // Once either field holds a value other than float.MinValue, the method returns and both
        // fields stay as they are.
        if (leftBorderX != float.MinValue)
            return;
        if (rightBorderX != float.MinValue)
            return;
        PageSetup pageSetup = section.PageSetup;
        // Area 0 of the page supplies the X origin that both edges are measured from.
        RectangleF area = drawingPage.GetPage().GetAreas().GetArea(0).GetBounds();
        float sL = pageSetup.Borders.Left.Space;
        float sR = pageSetup.Borders.Right.Space;
        // Each edge is set only when that side has a border, so a side without a border keeps
        // float.MinValue.
        if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
            leftBorderX = area.X - sL;
        if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
            rightBorderX = pageSetup.ClientWidth + area.X + sR;
    }

    /// <summary>
    /// Gets the first descendant that belongs to a table row.
    /// </summary>
    /// <returns>The first descendant that belongs to a table row.</returns>
    /// <param name="fo">Fo.</param>
    private LayoutItem FindEnclosingRow(LayoutItem fo)
    {
        // Descends through first children only, never siblings, until a child's source object is a
        // TableRow; the starting item itself is not tested.
        while (true)
        {
            fo = fo.GetFirstFoChild();
            if (fo.GetSourceObject() is TableRow)
                return fo;
        }
    }

    /// <summary>
    /// Gets the index of the cell in another row that lines up with the start of the given cell.
    /// </summary>
    /// <returns>The cell index.</returns>
    /// <param name="cell">Cell.</param>
    /// <param name="index">Index.</param>
    /// <param name="bodyRegionIndex">Body region index.</param>
    private int GetCellIndexAtWidth(TableCell cell, int index, int bodyRegionIndex)
    {
        // colSpan stays 0 when the start X lies beyond the other row's total width, because the
        // loop then ends without a match.
        int colSpan = 0;
        float startX = 0;
        // Summing the widths of the cells before index in the cell's own row gives the cell's
        // start X.
        for (int n = 0; n < index; n++)
        {
            startX += cell.OwnerRow.Cells[n].LayoutWidth;
        }
        TableRow bodyRow = cell.OwnerRow.OwnerTable.Rows[bodyRegionIndex];
        float width = 0;
        for (int i = 0; i < bodyRow.Cells.Count; i++)
        {
            width += bodyRow.Cells[i].LayoutWidth;
            // An exact match at a cell's right edge selects the next cell, except after the last
            // cell, which returns its own index. Example: start 100 with widths 50, 50, 80 gives
            // sums 50 and 100, so the result is 2.
            if (startX == width)
            {
                if (i == bodyRow.Cells.Count - 1)
                    return i;
                colSpan = i + 1;
                break;
            }
            // A start X that falls inside cell i returns i; for example, start 60 with widths 50,
            // 50 stops at sum 100 and returns 1.
            if (startX < width)
            {
                colSpan = i;
                break;
            }
        }
        return colSpan;
    }

    /// <summary>
    /// Decides whether the cell's left border wins over the previous cell's right border.
    /// </summary>
    private bool ShouldDrawLeftBorder(TableCell cell, BorderStyleInfo info, int index)
    {
        // The first cell has no left neighbour, so the result is false.
        if (index <= 0)
            return false;
        Borders borders = cell.CellFormat.Borders;
        Border previousRight = cell.OwnerRow.Cells[index - 1].CellFormat.Borders.Right;
        // True only when this cell's left line is strictly thinner than the neighbour's right
        // line; for example, 0.5 against 1.5 gives true, and equal widths give false.
        if (borders.Left.BorderType != BorderStyle.None && previousRight.BorderType != BorderStyle.None)
            return borders.Left.LineWidth < previousRight.LineWidth;
        if (borders.Left.BorderType != BorderStyle.None)
            return borders.Left.LineWidth < info.GetVerticalBorder().LineWidth;
        // Reached when this cell has no left border, so the info width is compared with the
        // neighbour's right line.
        return info.GetVerticalBorder().LineWidth < previousRight.LineWidth;
    }

    /// <summary>
    /// Decides whether the cell's right border wins over the next cell's left border.
    /// </summary>
    private bool ShouldDrawRightBorder(TableCell cell, BorderStyleInfo info, int index, int cellCount, int nextIndex)
    {
        // An index at or beyond cellCount returns false before nextIndex is used.
        if (index >= cellCount)
            return false;
        Borders borders = cell.CellFormat.Borders;
        Border nextLeft = cell.OwnerRow.Cells[nextIndex].CellFormat.Borders.Left;
        // This test uses <= where the left-border test uses <, so equal widths give true here; for
        // example, 1.0 against 1.0 returns true.
        if (borders.Right.BorderType != BorderStyle.None && nextLeft.BorderType != BorderStyle.None)
            return borders.Right.LineWidth <= nextLeft.LineWidth;
        if (borders.Right.BorderType != BorderStyle.None)
            return borders.Right.LineWidth <= info.GetVerticalBorder().LineWidth;
        return info.GetVerticalBorder().LineWidth <= nextLeft.LineWidth;
    }

    /// <summary>
    /// Decides whether the cell's top border wins over the bottom border of the cell above.
    /// </summary>
    private bool ShouldDrawTopBorder(TableCell cell, BorderStyleInfo info, int index, int rowIndex, LayoutItem item)
    {
        // A continuation item returns false before any rows are examined.
        if (item.IsContinuation())
            return false;
        if (rowIndex <= 0)
            return false;
        TableRow previousRow = cell.OwnerRow.OwnerTable.Rows[rowIndex - 1];
        // The row above may be shorter, and a missing cell above gives false.
        if (index >= previousRow.Cells.Count)
            return false;
        Borders borders = cell.CellFormat.Borders;
        Border aboveBottom = previousRow.Cells[index].CellFormat.Borders.Bottom;
        // The comparison is strict, so equal top and bottom widths give false.
        if (borders.Top.BorderType != BorderStyle.None && aboveBottom.BorderType != BorderStyle.None)
            return borders.Top.LineWidth < aboveBottom.LineWidth;
        if (borders.Top.BorderType != BorderStyle.None)
            return borders.Top.LineWidth < info.GetHorizontalBorder().LineWidth;
        return info.GetHorizontalBorder().LineWidth < aboveBottom.LineWidth;
    }

    /// <summary>
    /// Decides whether the cell's bottom border wins over the top border of the cell below.
    /// </summary>
    private bool ShouldDrawBottomBorder(TableCell cell, BorderStyleInfo info, int index, int rowIndex, int rowCount, int nextRowIndex)
    {
        // A rowIndex at or beyond rowCount gives false; otherwise the row at nextRowIndex is the
        // one compared.
        if (rowIndex >= rowCount)
            return false;
        TableRow nextRow = cell.OwnerRow.OwnerTable.Rows[nextRowIndex];
        if (index >= nextRow.Cells.Count)
            return false;
        Borders borders = cell.CellFormat.Borders;
        Border belowTop = nextRow.Cells[index].CellFormat.Borders.Top;
        // The comparison uses <=, as in the right-border test, so ties give true.
        if (borders.Bottom.BorderType != BorderStyle.None && belowTop.BorderType != BorderStyle.None)
            return borders.Bottom.LineWidth <= belowTop.LineWidth;
        if (borders.Bottom.BorderType != BorderStyle.None)
            return borders.Bottom.LineWidth <= info.GetHorizontalBorder().LineWidth;
        return info.GetHorizontalBorder().LineWidth <= belowTop.LineWidth;
    }

    /// <summary>
    /// Draws the background.
    /// </summary>
    /// <param name="color">Color.</param>
    /// <param name="pageWidth">Page width.</param>
    /// <param name="pageHeight">Page height.</param>
    internal void FillBackground(Color color, int pageWidth, int pageHeight)
    {
        // On the renderer path the rectangle is passed on for any colour, white included.
        if (UsePsCoversion())
        {
            GetFileRenderer().RenderRectangle(color, new RectangleF(0, 0, pageWidth, pageHeight));
            return;
        }
        using (SolidBrush solidBrush = new SolidBrush(color))
        {
            // On the graphics path, white is never painted.
            if (color != Color.White)
                GetWorkingFileGraphics().FillRectangle(solidBrush, new Rectangle(0, 0, pageWidth, pageHeight));
        }
    }

    /// <summary>
    /// Draws the image.
    /// </summary>
    /// <param name="image">Image.</param>
    /// <param name="setting">Setting.</param>
    internal void DrawBackgroundImage(Image image, PageSetup setting)
    {
        // The image is stretched to the PageSetup page size, whatever its own dimensions.
        GetWorkingFileGraphics().DrawImage(image, 0f, 0f, setting.PageSize.Width, setting.PageSize.Height);
    }

    /// <summary>
    /// Draws the watermark.
    /// </summary>
    /// <param name="wmk">Wmk.</param>
    /// <param name="layout">Layout.</param>
    internal void DrawWatermark(WatermarkBase wmk, PageItem layout)
    {
        if (wmk == null)
            return;
        // The placement starts at the corner of area 2, spans the client width and reaches down to
        // the top of area 1; for example, area 2 at Y 72 and area 1 at Y 720 give a height of 648.
        RectangleF bodyBounds = layout.GetAreas().GetArea(2).GetBounds();
        RectangleF lowerBounds = layout.GetAreas().GetArea(1).GetBounds();
        RectangleF placement = new RectangleF(bodyBounds.X, bodyBounds.Y, layout.GetPageSetup().ClientWidth, lowerBounds.Y - bodyBounds.Y);
        // Watermark types other than picture and text draw nothing.
        switch (wmk.Type)
        {
            case WatermarkType.PictureWatermark:
                DrawPictureWatermark(wmk as PictureWatermark, layout, placement);
                break;
            case WatermarkType.TextWatermark:
                DrawTextWatermark(wmk as TextWatermark, placement);
                break;
        }
    }

    /// <summary>
    /// Draws the text watermark.
    /// </summary>
    /// <param name="textWmk">Text wmk.</param>
    /// <param name="placement">Placement.</param>
    private void DrawTextWatermark(TextWatermark textWmk, RectangleF placement)
    {
        TextWatermark tw = textWmk;
        float size;
        // The font size is refitted when it equals 1, or when the pixel width divided by 20 and
        // truncated differs from the truncated shape width. For example, 2000 pixels gives 100, so
        // a shape width of 100.7 keeps FontSize.
        if (tw.FontSize == 1f
            || (tw.ShapeWidthInPixels != -1 && (int)(tw.ShapeWidthInPixels / 20f) != (int)tw.ShapeSize.Width))
            size = FitTextWatermarkFontSize(textWmk);
        else
            size = tw.FontSize;
        Font f = new Font(tw.FontName, size);
        SizeF sz = placement.Size;
        // A value of -1 means the pixel size is unset, so the shape size is scaled by fixed
        // factors instead.
        if (textWmk.ShapeWidthInPixels != -1)
            sz.Width = textWmk.ShapeWidthInPixels / 20f;
        else
            sz.Width = textWmk.ShapeSize.Width * 0.6934f;
        if (textWmk.ShapeHeightInPixels != -1)
            sz.Height = textWmk.ShapeHeightInPixels / 20f;
        else
            sz.Height = textWmk.ShapeSize.Height * 0.67f;
        // The resized box is centred inside the placement before the placement's size is replaced;
        // the offsets need the old width and height, so this order matters.
        placement.X += (placement.Width - sz.Width) / 2f;
        placement.Y += (placement.Height - sz.Height) / 2f;
        placement.Height = sz.Height;
        placement.Width = sz.Width;

        int width = 0, height = 0;
        // The 1x1 bitmap only supplies a Graphics for measuring the text, and the truncated
        // measured size becomes the watermark bitmap's size.
        using (Bitmap wm = new Bitmap(1, 1))
        {
            using (Graphics tmpG = Graphics.FromImage(wm))
            {
                SizeF textSize = tmpG.MeasureString(textWmk.Text, f);
                width = (int)textSize.Width;
                SizeF rz = tmpG.MeasureString(textWmk.Text, f);
                height = (int)rz.Height;
            }
        }

        Bitmap bmp = new Bitmap(width, height);
        using (Graphics graph = Graphics.FromImage(bmp))
        {
            graph.Clear(Color.White);
            graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            using (SolidBrush textBrush = new SolidBrush(tw.Color))
                graph.DrawString(textWmk.Text, f, textBrush, 0f, 0f);
        }

        // A semitransparent watermark is redrawn onto a new white bitmap with alpha scaled to 0.5
        // through the colour matrix, and the new bitmap replaces the old one, which is disposed.
        if (tw.Semitransparent)
        {
            Bitmap tmp = new Bitmap(width, height);
            using (Graphics tmpGraphics = Graphics.FromImage(tmp))
            {
                tmpGraphics.Clear(Color.White);
                var alphaMtx = new System.Drawing.Imaging.ColorMatrix();
                alphaMtx.Matrix33 = 0.5f;
                var imgAttr = new System.Drawing.Imaging.ImageAttributes();
                imgAttr.SetColorMatrix(alphaMtx,
                    System.Drawing.Imaging.ColorMatrixFlag.Default,
                    System.Drawing.Imaging.ColorAdjustType.Bitmap);
                tmpGraphics.DrawImage(bmp, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, imgAttr);
                imgAttr.Dispose();
            }
            bmp.Dispose();
            bmp = tmp;
        }

        // A diagonal layout rotates the bitmap by -45 degrees about the placement's centre by
        // translating to the centre, rotating and translating back.
        if (tw.Layout == WatermarkLayout.Diagonal)
        {
            if (UsePsCoversion())
            {
                float xt = placement.X + placement.Width / 2f;
                float yt = placement.Y + placement.Height / 2f;
                TransformMatrix tr = new TransformMatrix();
                tr.Translate(xt, yt);
                tr.Rotate(-45f);
                tr.Translate(-xt, -yt);
                GetFileRenderer().RenderImage(bmp, placement, tr);
            }
            else
            {
                // Saving and restoring the graphics state keeps the rotation and the interpolation
                // mode from affecting later drawing.
                System.Drawing.Drawing2D.GraphicsState state = GetWorkingFileGraphics().Save();
                GetWorkingFileGraphics().InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                float xc = placement.X + placement.Width / 2f;
                float yc = placement.Y + placement.Height / 2f;
                GetWorkingFileGraphics().TranslateTransform(xc, yc);
                GetWorkingFileGraphics().RotateTransform(-45f);
                GetWorkingFileGraphics().TranslateTransform(-xc, -yc);
                GetWorkingFileGraphics().DrawImage(bmp, placement);
                GetWorkingFileGraphics().Restore(state);
            }
        }
        else if (UsePsCoversion())
        {
            GetFileRenderer().RenderImage(bmp, placement);
        }
        else
        {
            GetWorkingFileGraphics().DrawImage(bmp, placement);
        }
        // Both the bitmap and the font are created in this method, so this method disposes of
        // them.
        bmp.Dispose();
        f.Dispose();
    }
    #endregion Internal Methods
}
