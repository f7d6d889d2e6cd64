/*
 * Renders page-level parts of a document. Table helpers pick which of two touching cell borders
 * gives way by comparing line widths, using a default border from a cm value when a side has none.
 * Other helpers find cells across rows by summed layout widths and record page-border positions
 * once. Drawing methods paint the page background and watermarks, using ᜍ() when bya() is true and
 * the GDI+ Graphics from ᜐ() otherwise. Text watermarks are drawn into a bitmap first, optionally
 * lightened, then centered and possibly rotated onto the page.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;

internal partial class spr᪺ : RendererBase, IDisposable
{
    /// <summary>
    /// True when the cell is vertically merged and the table's last row after row A_1 also has a
    /// vertically merged cell at column alm(); rows in between are only checked for having that
    /// column. Example: with 4 rows and A_1 = 1, rows 2 and 3 are checked and only row 3 can give
    /// true; if A_1 is already the last row the loop never runs and the result is false.
    /// </summary>
    private bool ᜀ(TableCell A_0, int A_1)
    {
        if (A_0 == null || A_1 < 0 || A_0.CellFormat.VerticalMerge == CellMerge.None)
        {
            return false;
        }
        int num3 = A_0.alm();
        TableRow tableRow = A_0.OwnerRow.OwnerTable.Rows.LastItem as TableRow;
        int num = A_1 + 1;
        int count = A_0.OwnerRow.OwnerTable.Rows.Count;
        while (num < count)
        {
            TableRow tableRow2 = A_0.OwnerRow.OwnerTable.Rows[num];
            // A row too short to hold the column ends the search with false before the last row is
            // reached.
            if (num3 >= tableRow2.Cells.Count)
            {
                return false;
            }
            TableCell tableCell = tableRow2.Cells[num3];
            if (tableCell.CellFormat.VerticalMerge != CellMerge.None && tableRow2 == tableRow)
            {
                return true;
            }
            num++;
        }
        return false;
    }

    /// <summary>
    /// float.MinValue marks both fields as unset, so once either is written later calls return at
    /// once; a section with neither border leaves both unset and is computed again next time.
    /// </summary>
    private void ᜀ(Section A_0, spr᪁ A_1)
    {
        if (lastPageWidth != float.MinValue || lastPageHeight != float.MinValue)
        {
            return;
        }
        PageSetup pageSetup = A_0.PageSetup;
        RectangleF rectangleF = A_1.dpg().ᜡ().ᜀ(0)
            .dpe();
        float num = pageSetup.Borders.Left.Space;
        float num2 = pageSetup.Borders.Right.Space;
        if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
        {
            // Example: a content X of 72 and a left space of 24 give 48.
            lastPageWidth = rectangleF.X - num;
        }
        if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
        {
            // This field gets a horizontal coordinate, client width plus X plus right space: 468 +
            // 72 + 24 = 564.
            lastPageHeight = pageSetup.ClientWidth + rectangleF.X + num2;
        }
    }

    /// <summary>
    /// The walk starts at A_0.ᜃ(), so A_0 itself is never returned even if it wraps a row.
    /// </summary>
    private spr᪁ ᜀ(spr᪁ A_0)
    {
        spr᪁ obj = A_0.ᜃ();
        while (!(obj.dph() is TableRow))
        {
            obj = obj.ᜃ();
        }
        return obj;
    }

    /// <summary>
    /// Maps cell A_1 of this cell's row to an index in row A_2 by left offset. Example: owner
    /// widths 100 and 50 with A_1 = 1 give an offset of 100; row widths 60, 40, 50 reach exactly
    /// 100 at i = 1, so 2 is returned, the cell that starts there.
    /// </summary>
    private int ᜀ(TableCell A_0, int A_1, int A_2)
    {
        int result = 0;
        float num = 0f;
        int num2 = 0;
        while (num2 < A_1)
        {
            num += A_0.OwnerRow.Cells[num2].LayoutWidth;
            num2++;
        }
        float num3 = 0f;
        int i = 0;
        while (i < A_0.OwnerRow.OwnerTable.Rows[A_2].Cells.Count)
        {
            num3 += A_0.OwnerRow.OwnerTable.Rows[A_2].Cells[i].LayoutWidth;
            // Exact float equality: a matching boundary returns the next cell, except at the last
            // cell, which is returned itself.
            if (num == num3)
            {
                if (i == A_0.OwnerRow.OwnerTable.Rows[A_2].Cells.Count - 1)
                {
                    return i;
                }
                return i + 1;
            }
            if (num < num3)
            {
                return i;
            }
            i++;
        }
        // Reached only when row A_2 has no cells, or its widths add up to less than the offset.
        return result;
    }

    /// <summary>
    /// True when this cell's left border is strictly thinner than the previous cell's right border,
    /// so a tie does not give way; a side with no border uses the vertical default from A_1.ᜀ().
    /// The first cell (A_2 = 0) always gives false.
    /// </summary>
    private bool ᜀ(TableCell A_0, cm A_1, int A_2)
    {
        bool result = false;
        WelriTec.Documents.Borders borders = A_0.CellFormat.Borders;
        if (A_2 > 0)
        {
            WelriTec.Formatting.Border left = borders.Left;
            WelriTec.Formatting.Border right = A_0.OwnerRow.Cells[A_2 - 1].CellFormat.Borders.Right;
            if (left.BorderType != BorderStyle.None && right.BorderType != BorderStyle.None)
            {
                result = left.LineWidth < right.LineWidth;
            }
            else if (left.BorderType == BorderStyle.None)
            {
                result = A_1.ᜀ().LineWidth < right.LineWidth;
            }
            else
            {
                result = left.LineWidth < A_1.ᜀ().LineWidth;
            }
        }
        return result;
    }

    /// <summary>
    /// Mirrors the left-edge check for the right edge against cell A_4, but with &lt;=, so equal
    /// widths give way; when A_4 is the next cell, exactly one of the two checks reports a tie.
    /// </summary>
    private bool ᜀ(TableCell A_0, cm A_1, int A_2, int A_3, int A_4)
    {
        bool result = false;
        WelriTec.Documents.Borders borders = A_0.CellFormat.Borders;
        if (A_2 < A_3)
        {
            WelriTec.Formatting.Border left = A_0.OwnerRow.Cells[A_4].CellFormat.Borders.Left;
            if (borders.Right.BorderType != BorderStyle.None && left.BorderType != BorderStyle.None)
            {
                result = borders.Right.LineWidth <= left.LineWidth;
            }
            else if (borders.Right.BorderType == BorderStyle.None)
            {
                result = A_1.ᜀ().LineWidth <= left.LineWidth;
            }
            else
            {
                result = borders.Right.LineWidth <= A_1.ᜀ().LineWidth;
            }
        }
        return result;
    }

    /// <summary>
    /// Top edge against the bottom border of the same column in the previous row, using the
    /// horizontal default from A_1.ᜁ(); gives false when A_4.ᜑ() is true, on the first row, or when
    /// that row lacks column A_2.
    /// </summary>
    private bool ᜀ(TableCell A_0, cm A_1, int A_2, int A_3, spr᪁ A_4)
    {
        bool result = false;
        WelriTec.Documents.Borders borders = A_0.CellFormat.Borders;
        if (!A_4.ᜑ() && A_3 > 0 && A_2 < A_0.OwnerRow.OwnerTable.Rows[A_3 - 1].Cells.Count)
        {
            WelriTec.Formatting.Border bottom = A_0.OwnerRow.OwnerTable.Rows[A_3 - 1].Cells[A_2].CellFormat.Borders.Bottom;
            if (borders.Top.BorderType != BorderStyle.None && bottom.BorderType != BorderStyle.None)
            {
                result = borders.Top.LineWidth < bottom.LineWidth;
            }
            else if (borders.Top.BorderType == BorderStyle.None)
            {
                result = A_1.ᜁ().LineWidth < bottom.LineWidth;
            }
            else
            {
                result = borders.Top.LineWidth < A_1.ᜁ().LineWidth;
            }
        }
        return result;
    }

    /// <summary>
    /// Bottom edge against the top border of column A_2 in row A_5, using &lt;= like the right-edge
    /// check.
    /// </summary>
    private bool ᜀ(TableCell A_0, cm A_1, int A_2, int A_3, int A_4, int A_5)
    {
        bool result = false;
        WelriTec.Documents.Borders borders = A_0.CellFormat.Borders;
        if (A_3 < A_4 && A_2 < A_0.OwnerRow.OwnerTable.Rows[A_5].Cells.Count)
        {
            WelriTec.Formatting.Border top = A_0.OwnerRow.OwnerTable.Rows[A_5].Cells[A_2].CellFormat.Borders.Top;
            if (borders.Bottom.BorderType != BorderStyle.None && top.BorderType != BorderStyle.None)
            {
                result = borders.Bottom.LineWidth <= top.LineWidth;
            }
            else if (borders.Bottom.BorderType == BorderStyle.None)
            {
                result = A_1.ᜁ().LineWidth <= top.LineWidth;
            }
            else
            {
                result = borders.Bottom.LineWidth <= A_1.ᜁ().LineWidth;
            }
        }
        return result;
    }

    internal void ᜀ(Color A_0, int A_1, int A_2)
    {
        if (bya())
        {
            ᜍ().ᜀ(A_0, new RectangleF(0f, 0f, A_1, A_2));
        }
        else
        {
            using (SolidBrush brush = new SolidBrush(A_0))
            {
                // On the GDI+ path white is never painted; the ᜍ() path receives every color.
                if (A_0 != Color.White)
                {
                    ᜐ().FillRectangle(brush, new Rectangle(0, 0, A_1, A_2));
                }
            }
        }
    }

    internal void ᜀ(Image A_0, PageSetup A_1)
    {
        // The image is stretched to the full page size whatever its aspect ratio.
        ᜐ().DrawImage(A_0, 0f, 0f, A_1.PageSize.Width, A_1.PageSize.Height);
    }

    internal void ᜀ(WatermarkBase A_0, sprⅸ A_1)
    {
        if (A_0 == null)
        {
            return;
        }
        // The area runs from the point of element 2 down to the Y of element 1, across the
        // section's client width.
        RectangleF rectangleF = new RectangleF(A_1.ᜡ().ᜀ(2).dpe()
            .X, A_1.ᜡ().ᜀ(2).dpe()
            .Y, A_1.ᜢ().ClientWidth, A_1.ᜡ().ᜀ(1).dpe()
            .Y - A_1.ᜡ().ᜀ(2).dpe()
            .Y);
        WatermarkType type = A_0.Type;
        switch (type)
        {
            case WatermarkType.TextWatermark:
                ᜀ(A_0 as TextWatermark, rectangleF);
                break;
            case WatermarkType.PictureWatermark:
                ᜀ(A_0 as PictureWatermark, A_1, rectangleF);
                break;
            case WatermarkType.NoWatermark:
                break;
        }
    }

    private void ᜀ(TextWatermark A_0, RectangleF A_1)
    {
        float num;
        // The stored size is kept unless it equals 1, or unless a pixel width is set whose value
        // divided by 20 differs in whole units from ShapeSize.Width; then ᜀ(A_0) computes a size.
        if (A_0.FontSize != 1f && (A_0.ShapeWidthInPixels == -1f || (int)(A_0.ShapeWidthInPixels / 20f) == (int)A_0.ShapeSize.Width))
        {
            num = A_0.FontSize;
        }
        else
        {
            num = ᜀ(A_0);
        }
        Font font = new Font(A_0.FontName, num);
        SizeF size = A_1.Size;
        if (A_0.ShapeWidthInPixels != -1f)
        {
            // Example: a ShapeWidthInPixels of 4000 gives a width of 200.
            size.Width = A_0.ShapeWidthInPixels / 20f;
        }
        else
        {
            size.Width = A_0.ShapeSize.Width * 0.6934f;
        }
        if (A_0.ShapeHeightInPixels != -1f)
        {
            size.Height = A_0.ShapeHeightInPixels / 20f;
        }
        else
        {
            size.Height = A_0.ShapeSize.Height * 0.67f;
        }
        // Centers the shape in the area: a 468-wide area and a 200-wide shape move X right by 134.
        A_1.X += (A_1.Width - size.Width) / 2f;
        A_1.Y += (A_1.Height - size.Height) / 2f;
        A_1.Height = size.Height;
        A_1.Width = size.Width;
        int num2 = 0;
        int num3 = 0;
        // This bitmap only provides a Graphics for measuring; the text bitmap takes the truncated
        // measured width and height.
        Bitmap bitmap = new Bitmap(1, 1);
        using (bitmap)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                SizeF sizeF = graphics.MeasureString(A_0.Text, font);
                num2 = (int)sizeF.Width;
                sizeF = graphics.MeasureString(A_0.Text, font);
                num3 = (int)sizeF.Height;
            }
        }
        Image image = new Bitmap(num2, num3);
        Graphics graphics2 = Graphics.FromImage(image);
        using (graphics2)
        {
            // The white backdrop makes the bitmap opaque, so it covers what lies under the
            // watermark rectangle.
            graphics2.Clear(Color.White);
            graphics2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            using (SolidBrush brush = new SolidBrush(A_0.Color))
            {
                graphics2.DrawString(A_0.Text, font, brush, 0f, 0f);
            }
        }
        if (A_0.Semitransparent)
        {
            Image image2 = new Bitmap(num2, num3);
            Graphics g = Graphics.FromImage(image2);
            using (g)
            {
                g.Clear(Color.White);
                ColorMatrix colorMatrix = new ColorMatrix();
                // Matrix33 halves alpha; drawn over the opaque white of image2, the text comes out
                // lighter rather than see-through.
                colorMatrix.Matrix33 = 0.5f;
                ImageAttributes imageAttributes = new ImageAttributes();
                imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                g.DrawImage(image, new Rectangle(0, 0, num2, num3), 0, 0, num2, num3, GraphicsUnit.Pixel, imageAttributes);
                imageAttributes.Dispose();
            }
            // The first bitmap is disposed and replaced here; the image drawn last is disposed
            // below.
            image.Dispose();
            image = image2;
        }
        if (A_0.Layout == WatermarkLayout.Diagonal)
        {
            if (bya())
            {
                // The -45 degree rotation pivots on the centre of the target rectangle: translate
                // to it, rotate, translate back.
                float num4 = A_1.X + A_1.Width / 2f;
                float num5 = A_1.Y + A_1.Height / 2f;
                TransformMatrix matrix = new TransformMatrix();
                matrix.Translate(num4, num5);
                matrix.Rotate(-45f);
                matrix.Translate(-num4, 0f - num5);
                ᜍ().ᜀ(image, A_1, matrix);
            }
            else
            {
                // Saving and restoring the state keeps the rotation and interpolation mode out of
                // later drawing.
                GraphicsState gstate = ᜐ().Save();
                ᜐ().InterpolationMode = InterpolationMode.HighQualityBicubic;
                float num6 = A_1.X + A_1.Width / 2f;
                float num7 = A_1.Y + A_1.Height / 2f;
                ᜐ().TranslateTransform(num6, num7);
                ᜐ().RotateTransform(-45f);
                ᜐ().TranslateTransform(0f - num6, 0f - num7);
                ᜐ().DrawImage(image, A_1);
                ᜐ().Restore(gstate);
            }
        }
        else if (bya())
        {
            ᜍ().ᜀ(image, A_1);
        }
        else
        {
            ᜐ().DrawImage(image, A_1);
        }
        image.Dispose();
        font.Dispose();
    }
}
