/*
 * Resolves table cell border precedence and paints page-level content onto the shared Canvas. The
 * row and cell helpers find a block's enclosing table row, map a cell's horizontal offset onto a
 * cell index in another row, and decide whether one edge of a cell should give way to its
 * neighbour's border. The background and page-image methods paint directly. DrawWatermark picks a
 * renderer by type, and the text watermark is drawn to an offscreen bitmap that is then scaled
 * into a centered rectangle, turned -45 degrees for the diagonal layout.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
    /// <summary>
    /// The search starts at the block's parent, not the block itself, and climbs until a block
    /// owned by a TableRow is reached.
    /// </summary>
    private LayoutBlock FindEnclosingRow(LayoutBlock block)
    {
        var current = block.Parent();
        while (!(current.Owner() is TableRow))
            current = current.Parent();
        return current;
    }

    /// <summary>
    /// The cell's left offset is the sum of LayoutWidth for the cells before cellIndex in its own
    /// row. That offset is then matched against running widths in row rowIndex. With offset 150 and
    /// target widths 150,100, an exact match at index 0 returns 1, the cell starting there. With
    /// target widths 100,100 the offset falls inside index 1, so 1 is returned. An exact match on
    /// the last cell returns that cell. If the offset lies beyond the row's total width, or the row
    /// is empty, the result is 0. The comparison is exact float equality.
    /// </summary>
    private int FindCellIndexByWidth(TableCell cell, int cellIndex, int rowIndex)
    {
        float num1 = 0;
        for (int index1 = 0; index1 < cellIndex; ++index1)
            num1 += cell.OwnerRow.Cells[index1].LayoutWidth;

        float left = 0;
        int index = 0;
        TableRow row = cell.OwnerRow.OwnerTable.Rows[rowIndex];
        while (index < row.Cells.Count)
        {
            left += row.Cells[index].LayoutWidth;
            if (num1 == left)
            {
                if (index == row.Cells.Count - 1)
                    return index;
                return index + 1;
            }
            if (num1 < left)
                return index;
            ++index;
        }
        return 0;
    }

    /// <summary>
    /// Returns true when this cell's left edge should yield to the previous cell's right border
    /// because it is strictly thinner. A missing border on either side is stood in for by the pens'
    /// default vertical width. The first cell never yields.
    /// </summary>
    private bool HasLeftBorderConflict(TableCell cell, BorderPens pens, int cellIndex)
    {
        bool flag = false;
        Borders borders = cell.CellFormat.Borders;
        if (cellIndex > 0)
        {
            Border previousRight = cell.OwnerRow.Cells[cellIndex - 1].CellFormat.Borders.Right;
            if (borders.Left.BorderType != BorderStyle.None && previousRight.BorderType != BorderStyle.None)
                flag = borders.Left.LineWidth < previousRight.LineWidth;
            else if (borders.Left.BorderType != BorderStyle.None && previousRight.BorderType == BorderStyle.None)
                flag = borders.Left.LineWidth < pens.VerticalBorder().LineWidth;
            else if (borders.Left.BorderType == BorderStyle.None)
                flag = pens.VerticalBorder().LineWidth < previousRight.LineWidth;
        }
        return flag;
    }

    /// <summary>
    /// Uses &lt;= where the left-side check uses &lt;. On a tie, this cell's right edge yields and
    /// the next cell's left border is kept, so the shared edge is drawn once, provided
    /// nextCellIndex names the adjacent cell.
    /// </summary>
    private bool HasRightBorderConflict(TableCell cell, BorderPens pens, int cellIndex, int lastCellIndex, int nextCellIndex)
    {
        bool flag = false;
        Borders borders = cell.CellFormat.Borders;
        if (cellIndex < lastCellIndex)
        {
            Border nextLeft = cell.OwnerRow.Cells[nextCellIndex].CellFormat.Borders.Left;
            if (borders.Right.BorderType != BorderStyle.None && nextLeft.BorderType != BorderStyle.None)
                flag = borders.Right.LineWidth <= nextLeft.LineWidth;
            else if (borders.Right.BorderType != BorderStyle.None && nextLeft.BorderType == BorderStyle.None)
                flag = borders.Right.LineWidth <= pens.VerticalBorder().LineWidth;
            else if (borders.Right.BorderType == BorderStyle.None)
                flag = pens.VerticalBorder().LineWidth <= nextLeft.LineWidth;
        }
        return flag;
    }

    /// <summary>
    /// A dirty block never yields. The cell above is chosen by the same cell index, not by
    /// horizontal position, and the check is skipped when the previous row has fewer cells.
    /// </summary>
    private bool HasTopBorderConflict(TableCell cell, BorderPens pens, int cellIndex, int rowIndex, LayoutBlock block)
    {
        bool flag = false;
        Borders borders = cell.CellFormat.Borders;
        if (block.IsDirty())
            return flag;
        if (rowIndex > 0 && cellIndex < cell.OwnerRow.OwnerTable.Rows[rowIndex - 1].Cells.Count)
        {
            Border aboveBottom = cell.OwnerRow.OwnerTable.Rows[rowIndex - 1].Cells[cellIndex].CellFormat.Borders.Bottom;
            if (borders.Top.BorderType != BorderStyle.None && aboveBottom.BorderType != BorderStyle.None)
                flag = borders.Top.LineWidth < aboveBottom.LineWidth;
            else if (borders.Top.BorderType != BorderStyle.None && aboveBottom.BorderType == BorderStyle.None)
                flag = borders.Top.LineWidth < pens.HorizontalBorder().LineWidth;
            else if (borders.Top.BorderType == BorderStyle.None)
                flag = pens.HorizontalBorder().LineWidth < aboveBottom.LineWidth;
        }
        return flag;
    }

    /// <summary>
    /// Mirrors the top check with &lt;=. On equal widths the upper cell's bottom edge yields to the
    /// lower cell's top border.
    /// </summary>
    private bool HasBottomBorderConflict(TableCell cell, BorderPens pens, int cellIndex, int rowIndex, int lastRowIndex, int nextRowIndex)
    {
        bool flag = false;
        Borders borders = cell.CellFormat.Borders;
        if (rowIndex < lastRowIndex && cellIndex < cell.OwnerRow.OwnerTable.Rows[nextRowIndex].Cells.Count)
        {
            Border belowTop = cell.OwnerRow.OwnerTable.Rows[nextRowIndex].Cells[cellIndex].CellFormat.Borders.Top;
            if (borders.Bottom.BorderType != BorderStyle.None && belowTop.BorderType != BorderStyle.None)
                flag = borders.Bottom.LineWidth <= belowTop.LineWidth;
            else if (borders.Bottom.BorderType != BorderStyle.None && belowTop.BorderType == BorderStyle.None)
                flag = borders.Bottom.LineWidth <= pens.HorizontalBorder().LineWidth;
            else if (borders.Bottom.BorderType == BorderStyle.None)
                flag = pens.HorizontalBorder().LineWidth <= belowTop.LineWidth;
        }
        return flag;
    }

    internal void FillBackground(System.Drawing.Color color, int width, int height)
    {
        // White is skipped entirely, so nothing is filled for a white background.
        if (color == Color.White)
            return;
        using (SolidBrush solidBrush = new SolidBrush(color))
            this.Canvas.FillRectangle((Brush)solidBrush, new Rectangle(0, 0, width, height));
    }

    internal void DrawPageBackground(Image image, PageSetup pageSetup)
    {
        // The image is stretched to the full page size from the origin, whatever its own aspect
        // ratio.
        this.Canvas.DrawImage(image, 0.0f, 0.0f, pageSetup.PageSize.Width, pageSetup.PageSize.Height);
    }

    internal void DrawWatermark(WatermarkBase watermark, RectangleF bounds)
    {
        // NoWatermark, and any other type value, draws nothing.
        switch (watermark.Type)
        {
            case WatermarkType.NoWatermark:
                break;
            case WatermarkType.PictureWatermark:
                this.DrawPictureWatermark(watermark as PictureWatermark, bounds);
                break;
            case WatermarkType.TextWatermark:
                this.DrawTextWatermark(watermark as TextWatermark, bounds);
                break;
        }
    }

    private void DrawTextWatermark(TextWatermark watermark, RectangleF bounds)
    {
        TextWatermark textWatermark = watermark;
        float fontSize;
        // FontSize exactly 1.0 means the size is measured. With no shape width set (-1), the
        // stored size is used. Otherwise the size is remeasured only when the shape width divided
        // by 20 and ShapeSize.Width differ after truncation. For example, 4000 gives 200, and a
        // ShapeSize.Width of 200.7 also gives 200, so FontSize is kept.
        if ((double) textWatermark.FontSize == 1.0)
            fontSize = this.MeasureTextWatermarkSize(watermark);
        else if (textWatermark.ShapeWidthInPixels == -1)
            fontSize = textWatermark.FontSize;
        else if ((int)(textWatermark.ShapeWidthInPixels / 20f) != (int)textWatermark.ShapeSize.Width)
            fontSize = this.MeasureTextWatermarkSize(watermark);
        else
            fontSize = textWatermark.FontSize;
        Font font = new Font(textWatermark.FontName, fontSize);
        SizeF sizeF = bounds.Size;
        if (textWatermark.ShapeWidthInPixels != -1)
            sizeF.Width = textWatermark.ShapeWidthInPixels / 20f;
        else
            sizeF.Width = textWatermark.ShapeSize.Width * 0.6934f;
        sizeF.Height = textWatermark.ShapeHeightInPixels != -1 ? textWatermark.ShapeHeightInPixels / 20f : textWatermark.ShapeSize.Height * 0.67f;
        // Centers the shape inside the original bounds. For a bounds width of 600 and a shape
        // width of 400, X moves right by 100.
        bounds.X += (bounds.Width - sizeF.Width) / 2f;
        bounds.Y += (bounds.Height - sizeF.Height) / 2f;
        bounds.Height = sizeF.Height;
        bounds.Width = sizeF.Width;
        int width;
        int height;
        // A 1x1 bitmap only supplies a Graphics for measuring. The text bitmap takes the truncated
        // text size and is later scaled into bounds.
        using (Bitmap bitmap1 = new Bitmap(1, 1))
        {
            using (Graphics measureGraphics = Graphics.FromImage(bitmap1))
            {
                width = (int)measureGraphics.MeasureString(watermark.Text, font).Width;
                height = (int)measureGraphics.MeasureString(watermark.Text, font).Height;
            }
        }
        Bitmap bitmap = new Bitmap(width, height);
        using (Graphics dc = Graphics.FromImage((Image)bitmap))
        {
            // Clearing to white makes the bitmap opaque, so it covers whatever lies under the
            // watermark rectangle.
            dc.Clear(Color.White);
            dc.SmoothingMode = SmoothingMode.HighQuality;
            dc.DrawString(watermark.Text, font, (Brush)new SolidBrush(watermark.Color), 0.0f, 0.0f);
        }
        if (textWatermark.Semitransparent)
        {
            // Matrix33 scales alpha by 0.5. Redrawing onto a white-cleared bitmap blends the text
            // halfway toward white, lightening it.
            Bitmap image = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage((Image)image))
            {
                graphics.Clear(Color.White);
                ColorMatrix colorMatrix = new ColorMatrix();
                colorMatrix.Matrix33 = 0.5f;
                ImageAttributes imageAttr = new ImageAttributes();
                imageAttr.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                graphics.DrawImage((Image)bitmap, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, imageAttr);
            }
            bitmap = image;
        }
        if (textWatermark.Layout == WatermarkLayout.Diagonal)
        {
            // Save/Restore keeps the rotation and interpolation mode from affecting later drawing.
            // Translating to the center, rotating, then translating back turns the image about the
            // middle of bounds.
            GraphicsState state = this.Canvas.Save();
            this.Canvas.InterpolationMode = InterpolationMode.HighQualityBicubic;
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            this.Canvas.TranslateTransform(centerX, centerY);
            this.Canvas.RotateTransform(-45f);
            this.Canvas.TranslateTransform(-centerX, -centerY);
            this.Canvas.DrawImage((Image)bitmap, bounds);
            this.Canvas.Restore(state);
        }
        else
        {
            this.Canvas.DrawImage((Image)bitmap, bounds);
        }
        // Disposes whichever bitmap was drawn, the semitransparent copy if one was made.
        bitmap.Dispose();
    }
}
