/*
 * Paints table-cell and background fills for a layout renderer, drawing to a GDI+ Graphics or,
 * when IsCanvasOutput reports true, to the canvas from GetCanvas. PaintCell moves a cell's fill
 * rectangle to the edge of the nearest earlier sibling that is not a horizontal-merge
 * continuation, then extends the fill under cleared outer borders. PaintBackground picks a
 * gradient, picture, tiled-picture or opacity-scaled solid fill from the background type.
 * Percentage texture styles become one blended colour through BlendColors or BlendCellColors and
 * BlendChannel, while the other texture styles map to GDI+ hatch brushes in PaintHatch.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Fills one table cell's background and adjusts its rectangle from neighbouring cells and
    /// border settings first.
    /// </summary>
    private void PaintCell(Color color, RectangleF bounds, TableCell cell)
    {
        TableCell start = cell;
        // Walks back through previous siblings that are horizontal-merge continuations and stops
        // at the first one that is not, which leaves start null when there is no such earlier
        // cell.
        while (start != null)
        {
            start = start.PreviousSibling as TableCell;
            if (start == null || start.CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                break;
            }
        }

        if (start != null)
        {
            Table table = start.OwnerRow.OwnerTable;
            float spacing = 0f;
            // Cell spacing is counted twice, once for each cell's side of the gap, so a
            // CellSpacingEx of 1.5 gives 3.
            if (table != null && table.TableFormat.CellSpacingEx > 0f)
            {
                spacing = table.TableFormat.CellSpacingEx * 2f;
            }

            bool applyOffset = (((DocumentElement2)start).GetFormatData() as CellBorderFormat).IsOffsetApplied();
            float offset = (((DocumentElement2)start).GetFormatData() as CellBorderFormat).GetHorizontalOffset();
            // The expected left edge is the earlier cell's right edge plus the border format's
            // horizontal offset and the spacing.
            float left = start.Bounds.Right + offset + spacing;
            // The 0.001 tolerance keeps float rounding from moving the edge. Example: bounds
            // X=100, Width=50, left=102 gives shift 2 and a new rectangle at X=102, Width=48, so
            // the right edge stays at 150.
            if (applyOffset && FloatComparer.Compare(left, bounds.Left, 0.001f) != 0)
            {
                float shift = left - bounds.X;
                bounds = new RectangleF(left, bounds.Y, bounds.Width - shift, bounds.Height);
            }
        }

        FillRect(color, bounds);
        // Uses the wider of the top and bottom borders: top 1 and bottom 3 give a halfBorder of
        // 1.5.
        float halfBorder = Math.Max(cell.CellFormat.Borders.Top.LineWidth / 2f, cell.CellFormat.Borders.Bottom.LineWidth / 2f);
        int cellIndex = (((DocumentElement2)cell).GetFormatData() as CellBorderFormat).GetCellIndex();
        // On the first cell of a row whose left border is cleared, a strip halfBorder wide is
        // painted just left of the bounds so no gap shows where the border would have been.
        if (cellIndex == 0 && cell.CellFormat.Borders.Left.BorderType == BorderStyle.Cleared)
        {
            FillRect(color, new RectangleF(bounds.X - halfBorder, bounds.Y, halfBorder, bounds.Height));
        }

        // The same strip is added past the right edge for the last cell in the row when its right
        // border is cleared.
        if (cellIndex == cell.OwnerRow.Cells.Count - 1 && cell.CellFormat.Borders.Right.BorderType == BorderStyle.Cleared)
        {
            FillRect(color, new RectangleF(bounds.Right, bounds.Y, halfBorder, bounds.Height));
        }
    }

    /// <summary>
    /// Background types with no case here are ignored and draw nothing.
    /// </summary>
    private void PaintBackground(Background background, RectangleF bounds)
    {
        switch (background.Type)
        {
            case BackgroundType.Gradient:
                PaintGradient(background.Gradient, bounds);
                return;
            case BackgroundType.Picture:
                PaintPicture(background, bounds);
                return;
            case BackgroundType.Texture:
                PaintTiledPicture(background, bounds);
                return;
            case BackgroundType.Color:
                // The negated test also returns for NaN opacity, because NaN > 0 is false.
                if (!(background.Opacity > 0f))
                {
                    return;
                }

                Color color = background.Color;
                int alpha;
                // Opacity in (0, 1] scales the alpha, and the int cast truncates: A=255 with
                // opacity 0.5 gives 127. Opacity above 1 keeps the original alpha.
                if (background.Opacity > 0f && background.Opacity <= 1f)
                {
                    alpha = (int)(color.A * background.Opacity);
                }
                else
                {
                    alpha = color.A;
                }

                // Only rebuilds the colour when alpha changed, keeping the same RGB channels.
                if (alpha != color.A)
                {
                    color = Color.FromArgb(alpha, (int)color.R, (int)color.G, (int)color.B);
                }

                // Skips painting a colour that is empty or became fully transparent after scaling.
                if (color.IsEmpty || color.A == 0)
                {
                    return;
                }

                PaintSolidBackground(color, bounds);
                return;
        }
    }

    private void PaintSolidBackground(Color color, RectangleF bounds)
    {
        FillRect(color, bounds);
    }

    /// <summary>
    /// The gradient runs left to right across bounds from Color1 to Color2.
    /// </summary>
    private void PaintGradient(BackgroundGradient gradient, RectangleF bounds)
    {
        LinearGradientBrush brush = new LinearGradientBrush(bounds, gradient.Color1, gradient.Color2, LinearGradientMode.Horizontal);
        if (IsCanvasOutput())
        {
            GetCanvas().DrawBackground(gradient.Color1, bounds);
            return;
        }

        GetGraphics().FillRectangle(brush, bounds);
    }

    /// <summary>
    /// A missing background or picture draws nothing. Otherwise the image is stretched to fill
    /// bounds.
    /// </summary>
    private void PaintPicture(Background background, RectangleF bounds)
    {
        if (background == null || background.Picture == null)
        {
            return;
        }

        if (IsCanvasOutput())
        {
            GetCanvas().DrawBackground(background.Picture, bounds);
            return;
        }

        GetGraphics().DrawImage(background.Picture, bounds);
    }

    private void PaintTiledPicture(Background background, RectangleF bounds)
    {
        if (background == null || background.Picture == null)
        {
            return;
        }

        if (IsCanvasOutput())
        {
            GetCanvas().DrawBackground(background.Picture, bounds);
            return;
        }

        // TextureBrush repeats the image across the rectangle instead of stretching it, and the
        // using block disposes the brush after the fill.
        using (TextureBrush brush = new TextureBrush(background.Picture))
        {
            GetGraphics().FillRectangle(brush, bounds);
        }
    }

    /// <summary>
    /// Returns true only when the cell's owner's owner is a Table flagged as a text box that has a
    /// TextBoxFormat with a non-null fill picture.
    /// </summary>
    internal bool IsInTextBox(TableCell cell)
    {
        if (cell.Owner == null || cell.Owner.Owner == null || !(cell.Owner.Owner is Table))
        {
            return false;
        }

        Table table = cell.Owner.Owner as Table;
        if (!table.IsTextBox || table.TextBoxFormat == null)
        {
            return false;
        }

        return table.TextBoxFormat.FillEfects.Picture != null;
    }

    internal void PaintHatchStyle(TextureStyle style, Color foreColor, Color backColor, RectangleF bounds)
    {
        int key = 6;
        // Style names containing the marker string are percentage shades: the marker text is
        // removed and the rest is parsed as a number.
        if (TextureStyleNames.GetName(style).Contains(BookmarkStart.b("", key)))
        {
            string percentText = TextureStyleNames.GetName(style).Replace(BookmarkStart.b("", key), "").Replace(BookmarkStart.b("", key), "").Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // float.Parse uses the current culture and throws if the stripped name is not numeric.
            float percent = float.Parse(percentText);
            // A percentage shade is drawn as one solid blend of the two colours, not as a hatch
            // pattern.
            Color color = BlendColors(foreColor, backColor, percent);
            FillRect(color, bounds);
            return;
        }

        PaintHatch(style, foreColor, backColor, bounds);
    }

    /// <summary>
    /// Does the same percentage parsing as PaintHatchStyle, but takes the style and colours from
    /// the cell's own format.
    /// </summary>
    internal void PaintCellTexture(TableCell cell, RectangleF bounds)
    {
        int key = 3;
        if (TextureStyleNames.GetName(cell.TextureStyle).Contains(BookmarkStart.b("", key)))
        {
            string percentText = TextureStyleNames.GetName(cell.TextureStyle).Replace(BookmarkStart.b("", key), "").Replace(BookmarkStart.b("", key), "").Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
            float percent = float.Parse(percentText);
            FillRect(BlendCellColors(cell, percent), bounds);
        }

        PaintCellHatch(cell, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, bounds);
    }

    /// <summary>
    /// Blends each RGB channel separately. The result is always fully opaque because Color.FromArgb
    /// is given only red, green and blue.
    /// </summary>
    private Color BlendColors(Color foreColor, Color backColor, float percent)
    {
        int red = BlendChannel((int)foreColor.R, (int)backColor.R, percent, foreColor.IsEmpty, backColor.IsEmpty);
        int green = BlendChannel((int)foreColor.G, (int)backColor.G, percent, foreColor.IsEmpty, backColor.IsEmpty);
        int blue = BlendChannel((int)foreColor.B, (int)backColor.B, percent, foreColor.IsEmpty, backColor.IsEmpty);
        return Color.FromArgb(red, green, blue);
    }

    private Color BlendCellColors(TableCell cell, float percent)
    {
        int red = BlendChannel((int)cell.CellFormat.ForeColor.R, (int)cell.CellFormat.BackColor.R, percent);
        int green = BlendChannel((int)cell.CellFormat.ForeColor.G, (int)cell.CellFormat.BackColor.G, percent);
        int blue = BlendChannel((int)cell.CellFormat.ForeColor.B, (int)cell.CellFormat.BackColor.B, percent);
        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// The emptiness flags are accepted but not used, so this gives the same result as the
    /// three-argument overload.
    /// </summary>
    private int BlendChannel(int fore, int back, float percent, bool foreEmpty, bool backEmpty)
    {
        return BlendChannel(fore, back, percent);
    }

    /// <summary>
    /// Moves back toward fore by percent, about back + (fore - back) * percent / 100, with special
    /// handling for the 0 and 255 extremes.
    /// </summary>
    private int BlendChannel(int fore, int back, float percent)
    {
        float ratio = percent / 100f;
        // When fore is 0, back is darkened toward black: back 200 at 25 percent gives round(200 *
        // 0.75) = 150.
        if (fore == 0)
        {
            if (back != 0)
            {
                return (int)Math.Round((double)(back * (1f - ratio)));
            }

            // When both channels are 0, the result is scaled down from 255 instead: 25 percent
            // gives round(191.25) = 191.
            return (int)Math.Round((double)(255f * (1f - ratio)));
        }

        if (fore == 255)
        {
            if (back == 255)
            {
                return fore;
            }

            if (back != 0)
            {
                // When fore is 255, back is lightened toward white: back 100 at 25 percent gives
                // 100 + 64 - 25 = 139.
                return back + (int)Math.Round((double)(255f * ratio)) - (int)Math.Round((double)(back * ratio));
            }

            return (int)Math.Round((double)(255f * ratio));
        }

        // General case, with each product rounded on its own: fore 100 and back 200 at 50 percent
        // give 200 + 50 - 100 = 150.
        if (back != 0)
        {
            return back + (int)Math.Round((double)(fore * ratio)) - (int)Math.Round((double)(back * ratio));
        }

        return (int)Math.Round((double)(fore * ratio));
    }

    /// <summary>
    /// Maps each TextureStyle to a GDI+ HatchStyle. Styles without a drawing case fall out of the
    /// switch with nothing drawn.
    /// </summary>
    private void PaintHatch(TextureStyle style, Color foreColor, Color backColor, RectangleF bounds)
    {
        if (foreColor.IsEmpty)
        {
            // An empty foreground colour is replaced with white when colorBlender.ContainsColor
            // accepts the back colour, and with black otherwise, so the hatch lines still show.
            foreColor = colorBlender.ContainsColor(backColor) ? Color.White : Color.Black;
        }

        // Solid texture is a plain fill in the foreground colour, with no hatch brush.
        if (style == TextureStyle.TextureSolid)
        {
            FillRect(foreColor, bounds);
            return;
        }

        switch (style)
        {
            case TextureStyle.TextureDarkHorizontal:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.Horizontal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDarkVertical:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkVertical, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDarkDiagonalDown:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDarkDiagonalUp:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDarkCross:
                return;
            case TextureStyle.TextureDarkDiagonalCross:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureHorizontal:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightHorizontal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureVertical:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightVertical, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDiagonalDown:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDiagonalUp:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureCross:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.Cross, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDiagonalCross:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                return;
        }
    }
}
