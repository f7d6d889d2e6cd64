/*
 * Paints backgrounds and table-cell shading as solid fills, horizontal gradients, stretched or
 * tiled pictures, hatch patterns, or percent shades that mix a fore color and a back color channel
 * by channel. DrawBackground chooses a path from the background type. Cell shading goes through
 * DrawCellBorders, DrawTextureWithPercent and DrawCellTexture, which either blend two colors into
 * one solid fill or pick a GDI+ HatchBrush. The gradient, picture and tiled paths test byx()
 * first, and when it is true they pass the work to ᜍ().ᜀ instead of drawing on ᜐ().
 */
#region Namespaces

using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

#endregion

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    #region Methods


    #region -- Render cells background --

    /// <summary>
    /// Fills a cell's background rectangle and can widen it on three sides. If the previous real
    /// cell's right edge (plus padding and spacing) differs from bounds.Left, the left edge moves
    /// to meet it. Cleared outer borders on the first or last column get an extra strip half a
    /// border wide.
    /// </summary>
    private void DrawCellBorders(Color color, RectangleF bounds, TableCell cell)
    {
        // The do-while always steps back at least once. It keeps stepping while the sibling it
        // reaches is a horizontal-merge continuation, so it stops on the cell that starts a merge
        // or on null.
        var previous = cell;
        do
        {
            previous = previous.PreviousSibling as TableCell;
        }
        while (previous != null && previous.CellFormat.HorizontalMerge == CellMerge.Continue);

        if (previous != null)
        {
            var table = previous.OwnerRow.OwnerTable;
            // Positive cell spacing counts twice because there is a gap on each side of the shared
            // boundary. Zero or negative spacing, or no owning table, adds nothing.
            var spacing = table != null && table.TableFormat.CellSpacingEx > 0f
                ? table.TableFormat.CellSpacingEx * 2f
                : 0f;
            var layout = (previous as LayoutElement2).GetLayoutInfo() as CellLayout;
            var resolved = layout.IsBordersResolved;
            var padding = layout.PaddingBottom;
            var right = previous.Bounds.Right + padding + spacing;
            // The left edge is only moved once borders are resolved and FloatComparer.ᜀ with
            // tolerance 0.001 returns nonzero.
            if (resolved && FloatComparer.ᜀ(right, bounds.Left, 0.001f) != 0)
            {
                // The right edge stays fixed. For example, X=100, Width=50 and right=98 give
                // shift=-2, so the result is X=98, Width=52.
                var shift = right - bounds.X;
                bounds = new RectangleF(right, bounds.Y, bounds.Width - shift, bounds.Height);
            }
        }

        // The fill and both edge strips below use the adjusted bounds, so this step must come
        // after the alignment.
        FillSolidRectangle(color, bounds);

        // The strip width is half of the thicker horizontal border. A top width of 1.5 and a
        // bottom width of 3 give half = 1.5.
        var half = Math.Max(cell.CellFormat.Borders.Top.LineWidth / 2f, cell.CellFormat.Borders.Bottom.LineWidth / 2f);
        var column = ((cell as LayoutElement2).GetLayoutInfo() as CellLayout).ColumnIndex;

        if (column == 0 && cell.CellFormat.Borders.Left.BorderType == BorderStyle.Cleared)
        {
            FillSolidRectangle(color, new RectangleF(bounds.X - half, bounds.Y, half, bounds.Height));
        }

        if (column == cell.OwnerRow.Cells.Count - 1 && cell.CellFormat.Borders.Right.BorderType == BorderStyle.Cleared)
        {
            FillSolidRectangle(color, new RectangleF(bounds.Right, bounds.Y, half, bounds.Height));
        }
    }

    /// <summary>
    /// Background types not listed in the switch draw nothing.
    /// </summary>
    private void DrawBackground(Background background, RectangleF bounds)
    {
        switch (background.Type)
        {
            #region Gradient

            case BackgroundType.Gradient:

                DrawGradientBackground(background.Gradient, bounds);
                break;

            #endregion

            #region Picture

            case BackgroundType.Picture:

                DrawBackgroundPicture(background, bounds);
                break;

            #endregion

            #region Color

            case BackgroundType.Color:

                // Written as a negation so that zero, negative and NaN opacity all skip painting.
                if (!(background.Opacity > 0))
                {
                    break;
                }

                var val = background.Color;
                // Opacity in (0, 1] scales the existing alpha, truncating toward zero: alpha 255
                // at opacity 0.5 gives 127. Opacity above 1 leaves the color unchanged.
                if (background.Opacity > 0 && background.Opacity <= 1)
                {
                    var alpha = (int)(val.A * background.Opacity);
                    if (alpha != val.A)
                    {
                        val = Color.FromArgb(alpha, val.R, val.G, val.B);
                    }
                }

                // Empty or fully transparent colors are skipped rather than filled.
                if (!val.IsEmpty && val.A != 0)
                {
                    PaintColorRegion(val, bounds);
                }
                break;

            #endregion

            #region Texture

            case BackgroundType.Texture:

                DrawTiledPicture(background, bounds);
                break;

                #endregion
        }
    }

    private void PaintColorRegion(Color color, RectangleF bounds)
    {
        FillSolidRectangle(color, bounds);
    }

    private void DrawGradientBackground(BackgroundGradient gradient, RectangleF bounds)
    {
        // The brush runs from Color1 at the left of bounds to Color2 at the right. When byx() is
        // true, only Color1 reaches ᜍ().ᜀ.
        using (var brush = new LinearGradientBrush(bounds, gradient.Color1,
            gradient.Color2, LinearGradientMode.Horizontal))
        {
            if (byx())
            {
                ᜍ().ᜀ(gradient.Color1, bounds);
            }
            else
            {
                ᜐ().FillRectangle(brush, bounds);
            }
        }
    }

    /// <summary>
    /// Returns quietly on a null background or picture. DrawImage with a RectangleF scales the
    /// picture to fill bounds.
    /// </summary>
    private void DrawBackgroundPicture(Background background, RectangleF bounds)
    {
        if (background == null || background.Picture == null)
        {
            return;
        }

        if (byx())
        {
            ᜍ().ᜀ(background.Picture, bounds);
            return;
        }

        ᜐ().DrawImage(background.Picture, bounds);
    }

    /// <summary>
    /// A TextureBrush repeats the picture from the graphics origin, not from the corner of bounds,
    /// so tiles can appear cut at the edges.
    /// </summary>
    private void DrawTiledPicture(Background background, RectangleF bounds)
    {
        if (background != null && background.Picture != null)
        {
            if (byx())
            {
                ᜍ().ᜀ(background.Picture, bounds);

                return;
            }

            using (var brush = new TextureBrush(background.Picture))
            {
                ᜐ().FillRectangle(brush, bounds);
            }
        }
    }

    #endregion

    #region -- Text box and texture cells --

    /// <summary>
    /// True only when the cell's owner's owner is a Table that is a text box, has a TextBoxFormat,
    /// and has a fill picture. Every other case, including a missing owner, gives false.
    /// </summary>
    internal bool IsTextBoxCell(TableCell cell)
    {
        if (cell.Owner != null && cell.Owner.Owner is Table)
        {
            var ownerTable = cell.Owner.Owner as Table;
            if (ownerTable.IsTextBox && ownerTable.TextBoxFormat != null && ownerTable.TextBoxFormat.FillEfects.Picture != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Styles whose sprᵮ.ᜀ text contains "Percent" become one solid blended color. All other styles
    /// go to FillHatchTexture.
    /// </summary>
    internal void DrawTextureWithPercent(TextureStyle style, Color foreColor, Color backColor, RectangleF bounds)
    {
        if (sprᵮ.ᜀ(style).Contains("Percent"))
        {
            string s = sprᵮ.ᜀ(style).Replace("Texture", "").Replace("Percent", "").Replace("_", "%");
            // float.Parse uses the current culture and throws FormatException when the remaining
            // text does not parse.
            float result = float.Parse(s);
            Color blended = BlendColors(foreColor, backColor, result);
            FillSolidRectangle(blended, bounds);
            return;
        }

        FillHatchTexture(style, foreColor, backColor, bounds);
    }

    /// <summary>
    /// The percent fill uses the cell's own fore and back colors. DrawTextureCell runs in both
    /// cases, after any percent fill.
    /// </summary>
    internal void DrawCellTexture(TableCell cell, RectangleF bounds)
    {
        if (sprᵮ.ᜀ(cell.TextureStyle).Contains("Percent"))
        {
            var s = sprᵮ.ᜀ(cell.TextureStyle).Replace("Texture", "").Replace("Percent", "").Replace("_", "%");
            var result = float.Parse(s);

            FillSolidRectangle(BlendCellColors(cell, result), bounds);
        }

        DrawTextureCell(cell, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, bounds);
    }

    #region interalMethods
    /// <summary>
    /// Builds an opaque color because FromArgb(r, g, b) sets alpha to 255. An empty color takes
    /// part with channels of 0.
    /// </summary>
    private Color BlendColors(Color foreColor, Color backColor, float percent)
    {
        int r = 0;
        int g = 0;
        int b = 0;
        r = BlendChannelEmpty(foreColor.R, backColor.R, percent, foreColor.IsEmpty, backColor.IsEmpty);
        g = BlendChannelEmpty(foreColor.G, backColor.G, percent, foreColor.IsEmpty, backColor.IsEmpty);
        b = BlendChannelEmpty(foreColor.B, backColor.B, percent, foreColor.IsEmpty, backColor.IsEmpty);
        return Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// The result is always opaque and has the same arithmetic as BlendColors, but the colors come
    /// from the cell format.
    /// </summary>
    private Color BlendCellColors(TableCell cell, float percent)
    {
        Color c = Color.Empty;
        int r = 0;
        int g = 0;
        int b = 0;

        r = BlendChannelValue(cell.CellFormat.ForeColor.R, cell.CellFormat.BackColor.R, percent);
        g = BlendChannelValue(cell.CellFormat.ForeColor.G, cell.CellFormat.BackColor.G, percent);
        b = BlendChannelValue(cell.CellFormat.ForeColor.B, cell.CellFormat.BackColor.B, percent);

        c = Color.FromArgb(r, g, b);
        return c;
    }

    /// <summary>
    /// Interpolates a channel from back toward fore by percent, with each term rounded separately.
    /// For example, fore 200, back 100 and 10% give 100 + 20 - 10 = 110. Percent outside 0..100 can
    /// push the result outside 0..255, which Color.FromArgb rejects.
    /// </summary>
    private int BlendChannelEmpty(int foreValue, int backValue, float percent, bool foreEmpty, bool backEmpty)
    {
        int result = 0;

        if (0 == foreValue)
        {
            // When both channels are 0, this branch counts up from white. At 25% it gives
            // round(255 × 0.75) = 191.
            if (0 == backValue)
            {
                result = (int)Math.Round(255 * (1 - (percent / 100)));
            }
            else
            {
                result = (int)Math.Round(backValue * (1 - (percent / 100)));
            }
        }
        else if (255 == foreValue)
        {
            if (255 == backValue)
            {
                result = foreValue;
            }
            else if (0 == backValue)
            {
                result = (int)Math.Round(255 * (percent / 100));
            }
            else
            {
                // Fore 255, back 100 and 50% give 100 + round(127.5) - 50. Math.Round rounds
                // halves to even, so this is 100 + 128 - 50 = 178.
                result = backValue + (int)Math.Round(255 * (percent / 100)) - (int)Math.Round(backValue * (percent / 100));
            }
        }
        else
        {
            if (0 == backValue)
            {
                result = (int)Math.Round(foreValue * (percent / 100));
            }
            else
            {
                result = backValue + (int)Math.Round(foreValue * (percent / 100)) - (int)Math.Round(backValue * (percent / 100));
            }
        }
        return result;
    }

    /// <summary>
    /// Same cases and arithmetic as BlendChannelEmpty, so a change to one should be mirrored in the
    /// other.
    /// </summary>
    private int BlendChannelValue(int foreValue, int backValue, float percent)
    {
        var result = 0;
        if (0 == foreValue)
        {
            if (0 == backValue)
            {
                // Both channels at 0 count down from 255, so 0% gives 255 and 100% gives 0.
                result = (int)Math.Round(255 * (1 - (percent / 100)));
            }
            else
            {
                result = (int)Math.Round(backValue * (1 - (percent / 100)));
            }
        }
        else if (255 == foreValue)
        {
            if (255 == backValue)
            {
                // Both channels at 255 keep 255 whatever the percent.
                result = foreValue;
            }
            else if (0 == backValue)
            {
                result = (int)Math.Round(255 * (percent / 100));
            }
            else
            {
                result = backValue + (int)Math.Round(255 * (percent / 100)) - (int)Math.Round(backValue * (percent / 100));
            }
        }
        else
        {
            if (0 == backValue)
            {
                result = (int)Math.Round(foreValue * (percent / 100));
            }
            else
            {
                result = backValue + (int)Math.Round(foreValue * (percent / 100)) - (int)Math.Round(backValue * (percent / 100));
            }
        }

        return result;
    }

    /// <summary>
    /// An empty fore color is replaced by white or black, depending on Measurer.ᜀ applied to the
    /// back color. Styles not listed draw nothing.
    /// </summary>
    private void FillHatchTexture(TextureStyle style, Color foreColor, Color backColor, RectangleF bounds)
    {
        if (foreColor.IsEmpty)
        {
            foreColor = Measurer.ᜀ(backColor) ? Color.White : Color.Black;
        }

        switch (style)
        {
            case TextureStyle.TextureSolid:
                // Solid texture paints the fore color alone and ignores the back color.
                FillSolidRectangle(foreColor, bounds);
                break;
            case TextureStyle.TextureDarkHorizontal:
                // Each case maps the texture style to a GDI+ hatch pattern drawn in the fore color
                // over the back color.
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.Horizontal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkVertical:
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.DarkVertical, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkDiagonalDown:
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkDiagonalUp:
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkDiagonalCross:
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureHorizontal:
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.LightHorizontal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureVertical:
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.LightVertical, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDiagonalDown:
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDiagonalUp:
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureCross:
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.Cross, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDiagonalCross:
                ᜐ().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                break;
        }
    }
    #endregion

    #endregion

    #endregion
}
