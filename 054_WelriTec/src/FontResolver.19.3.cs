/*
 * Paints backgrounds for page regions and table cells: solid colors scaled by opacity, gradients,
 * pictures, tiled textures, hatch patterns and shades blended from a fore and a back color.
 * PaintBackground picks a painter from the background type, while PaintTextureStyle and
 * PaintCellTexture either blend two colors by a percentage taken from the texture name or hand off
 * to PaintHatchTexture. Each painter that checks UsePsCoversion() sends its output to
 * GetPsRenderer() when it returns true and to GetGraphics() otherwise. Solid fills go through
 * FillColorRectangle. PaintCellBorders also adjusts the shaded rectangle for merged neighbors and
 * cleared outer borders.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class FontResolver : PageLayouter, IDisposable
{
    private void PaintCellBorders(Color color, RectangleF r, TableCell cell)
    {
        // Walks back through previous siblings and stops at the first one that is null or is not a
        // horizontal-merge continuation, so tableCell ends up as the nearest earlier cell that
        // starts or stands outside a merge.
        TableCell tableCell = cell;
        while (tableCell != null)
        {
            tableCell = tableCell.PreviousSibling as TableCell;
            if (tableCell == null || tableCell.CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                break;
            }
        }
        if (tableCell != null)
        {
            float x;
            Table table = tableCell.OwnerRow.OwnerTable;
            // Cell spacing is counted twice when locating the neighbor's right edge; with no
            // owning table or no spacing it adds nothing.
            if (table != null && table.TableFormat.CellSpacingEx > 0)
                x = table.TableFormat.CellSpacingEx * 2;
            else
                x = 0;
            bool hasLeftOverlap = (((LayoutItem2)tableCell).GetLayout() as CellLayout).HasLeftOverlap();
            float rightMargin = (((LayoutItem2)tableCell).GetLayout() as CellLayout).GetRightMargin();
            RectangleF b = tableCell.Bounds;
            float c = b.Right + rightMargin + x;
            // When the neighbor overlaps leftwards and its right edge c differs from r's left edge
            // by more than 0.001, the left edge moves to c and the right edge stays put. For
            // example, c = 110, r.X = 100 and width 50 give X = 110 and width 40.
            if (hasLeftOverlap && FloatComparer.Compare(c, r.Left, 0.001f) != 0)
            {
                float num = c - r.X;
                r = new RectangleF(c, r.Y, r.Width - num, r.Height);
            }
        }
        FillColorRectangle(color, r);
        // Half of the thicker of the top and bottom borders is used as the extension width, so top
        // 2 and bottom 4 give 2.
        float maxWidth = Math.Max(cell.CellFormat.Borders.Top.LineWidth / 2, cell.CellFormat.Borders.Bottom.LineWidth / 2);
        int index = (((LayoutItem2)cell).GetLayout() as CellLayout).GetCellIndex();
        // Only the first cell of the row with a cleared left border, and below only the last cell
        // with a cleared right border, get an extra strip outside r, so the shading reaches into
        // the space a border would use.
        if (index == 0 && cell.CellFormat.Borders.Left.BorderType == BorderStyle.Cleared)
        {
            FillColorRectangle(color, new RectangleF(r.X - maxWidth, r.Y, maxWidth, r.Height));
        }
        if (index == cell.OwnerRow.Cells.Count - 1 && cell.CellFormat.Borders.Right.BorderType == BorderStyle.Cleared)
        {
            FillColorRectangle(color, new RectangleF(r.Right, r.Y, maxWidth, r.Height));
        }
    }

    private void PaintBackground(Background background, RectangleF r)
    {
        // Background types not listed here paint nothing.
        switch (background.Type)
        {
            case BackgroundType.Gradient:
                PaintGradientBackground(background.Gradient, r);
                return;
            case BackgroundType.Picture:
                PaintPictureBackground(background, r);
                return;
            case BackgroundType.Texture:
                PaintTextureBackground(background, r);
                return;
            case BackgroundType.Color:
                // Opacity of zero or below paints nothing. A value in (0, 1] scales the color's
                // alpha, and a value above 1 keeps the alpha as it is. For example, alpha 255 at
                // opacity 0.5 truncates to 127.
                if (!(background.Opacity > 0))
                {
                    return;
                }
                Color color = background.Color;
                int alpha;
                if (background.Opacity > 0 && background.Opacity <= 1)
                {
                    alpha = (int)(color.A * background.Opacity);
                }
                else
                {
                    alpha = color.A;
                }
                if (alpha != color.A)
                {
                    color = Color.FromArgb(alpha, color.R, color.G, color.B);
                }
                // Scaling can bring a small alpha down to zero, for example alpha 1 at opacity
                // 0.5, and such a color is skipped.
                if (color.IsEmpty || color.A == 0)
                {
                    return;
                }
                PaintColorBackground(color, r);
                return;
        }
    }

    private void PaintColorBackground(Color color, RectangleF r)
    {
        FillColorRectangle(color, r);
    }

    private void PaintGradientBackground(BackgroundGradient backgroundGr, RectangleF r)
    {
        LinearGradientBrush localFillBrush = new LinearGradientBrush(r, backgroundGr.Color1, backgroundGr.Color2, LinearGradientMode.Horizontal);
        // With UsePsCoversion() true, the renderer fills with Color1 alone and the gradient brush
        // goes unused.
        if (UsePsCoversion())
        {
            GetPsRenderer().Fill(backgroundGr.Color1, r);
        }
        else
        {
            GetGraphics().FillRectangle(localFillBrush, r);
        }
    }

    /// <summary>
    /// Fill the specified rectangle with the specified
    /// picture as background
    /// </summary>
    private void PaintPictureBackground(Background background, RectangleF r)
    {
        if (background == null)
        {
            return;
        }
        if (background.Picture == null)
        {
            return;
        }
        if (UsePsCoversion())
        {
            GetPsRenderer().Fill(background.Picture, r);
        }
        else
        {
            GetGraphics().DrawImage(background.Picture, r);
        }
    }

    private void PaintTextureBackground(Background background, RectangleF r)
    {
        if (background == null)
        {
            return;
        }
        if (background.Picture == null)
        {
            return;
        }

        // A TextureBrush tiles the picture across r. The other path passes the picture to the same
        // GetPsRenderer().Fill call that PaintPictureBackground uses.
        if (!UsePsCoversion())
        {
            using (TextureBrush textureBrush = new TextureBrush(background.Picture))
            {
                GetGraphics().FillRectangle(textureBrush, r);
            }
        }
        else
        {
            GetPsRenderer().Fill(background.Picture, r);
        }
    }

    /// <summary>
    /// Responsible for returning true if the cell belongs to a text box whose fill has a picture.
    /// </summary>
    internal bool IsTextBoxCell(TableCell cell)
    {
        // Returns true only when the cell's owner's owner is a Table marked as a text box, with a
        // TextBoxFormat whose fill has a picture.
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

    internal void PaintTextureStyle(TextureStyle textureStyle, Color foreColor, Color backColor, RectangleF r)
    {
        // For the TextureDark styles, the name returned by TextureStyleFormatter.GetName is
        // stripped of some words and the rest is parsed as a number. That number is the blend
        // percentage for a single solid color. Any other style is drawn as a hatch.
        if (TextureStyleFormatter.GetName(textureStyle).Contains("TextureDark"))
        {
            string text = TextureStyleFormatter.GetName(textureStyle).Replace("Texture", string.Empty).Replace("Horizontal", string.Empty).Replace("Downward", "Down");
            float num = float.Parse(text);
            Color color = BlendColors(foreColor, backColor, num);
            FillColorRectangle(color, r);
        }
        else
        {
            PaintHatchTexture(textureStyle, foreColor, backColor, r);
        }
    }

    /// <summary>
    /// Perform texute filling to the cell background color.
    /// Mix to foreground and background color.
    /// </summary>
    internal void PaintCellTexture(TableCell cell, RectangleF r)
    {
        // This works like PaintTextureStyle but takes both colors from the cell format. Here the
        // hatch is also painted after the blended fill, not instead of it.
        if (TextureStyleFormatter.GetName(cell.TextureStyle).Contains("TextureDark"))
        {
            string text = TextureStyleFormatter.GetName(cell.TextureStyle).Replace("Texture", string.Empty).Replace("Horizontal", string.Empty).Replace("Downward", "Down");
            float value = float.Parse(text);
            Color color = BlendCellColors(cell, value);
            FillColorRectangle(color, r);
        }
        PaintHatchTexture(cell.TextureStyle, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, r);
    }

    /// <summary>
    /// Mix the foreground and background into a color.
    /// </summary>
    private Color BlendColors(Color foreColor, Color backColor, float opacity)
    {
        // Each RGB channel is blended separately, and the result is fully opaque.
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        num = BlendChannelWithEmptyFlags(foreColor.R, backColor.R, opacity, foreColor.IsEmpty, backColor.IsEmpty);
        num2 = BlendChannelWithEmptyFlags(foreColor.G, backColor.G, opacity, foreColor.IsEmpty, backColor.IsEmpty);
        num3 = BlendChannelWithEmptyFlags(foreColor.B, backColor.B, opacity, foreColor.IsEmpty, backColor.IsEmpty);
        return Color.FromArgb(num, num2, num3);
    }

    /// <summary>
    /// Mix the foreground or texture color with cell background color
    /// </summary>
    private Color BlendCellColors(TableCell cell, float opacity)
    {
        Color result = Color.Empty;
        int red = 0;
        int green = 0;
        int blue = 0;
        red = BlendChannelValue(cell.CellFormat.ForeColor.R, cell.CellFormat.BackColor.R, opacity);
        green = BlendChannelValue(cell.CellFormat.ForeColor.G, cell.CellFormat.BackColor.G, opacity);
        blue = BlendChannelValue(cell.CellFormat.ForeColor.B, cell.CellFormat.BackColor.B, opacity);
        result = Color.FromArgb(red, green, blue);
        return result;
    }

    /// <summary>
    /// Blends one channel with opacity as a percentage from 0 to 100, and the isFgColorEmpty and
    /// isBgColorColorEmpty flags do not affect the result. A foreground of 0 darkens the
    /// background, or 255 if the background is also 0. For example, fg 0, bg 200 and 25 give
    /// round(150) = 150, and fg 0, bg 0 and 25 give round(191.25) = 191.
    /// </summary>
    private int BlendChannelWithEmptyFlags(int fgColor, int bgColor, float opacity, bool isFgColorEmpty, bool isBgColorColorEmpty)
    {
        if (fgColor == 0)
        {
            if (bgColor != 0)
            {
                return (int)Math.Round(bgColor * (1 - opacity / 100f));
            }
            return (int)Math.Round(255 * (1 - opacity / 100f));
        }
        // A foreground of 255 moves the background toward white by the percentage. For example, bg
        // 100 and 50 give 100 + 128 − 50 = 178, because Math.Round(127.5) rounds to the even value
        // 128.
        if (fgColor == 255)
        {
            if (bgColor == 255)
            {
                return fgColor;
            }
            if (bgColor != 0)
            {
                return bgColor + (int)Math.Round(255 * (opacity / 100f)) - (int)Math.Round(bgColor * (opacity / 100f));
            }
            return (int)Math.Round(255 * (opacity / 100f));
        }
        // In the general case the result is bg + round(fg·p) − round(bg·p). For example, fg 100,
        // bg 200 and 50 give 200 + 50 − 100 = 150, and a zero background leaves just the scaled
        // foreground.
        if (bgColor != 0)
        {
            return bgColor + (int)Math.Round(fgColor * (opacity / 100f)) - (int)Math.Round(bgColor * (opacity / 100f));
        }
        return (int)Math.Round(fgColor * (opacity / 100f));
    }

    /// <summary>
    /// This applies the same per-channel percentage rules as BlendChannelWithEmptyFlags, without
    /// the unused flags.
    /// </summary>
    private int BlendChannelValue(int c1, int c2, float p)
    {
        if (c1 == 0)
        {
            if (c2 != 0)
            {
                return (int)Math.Round(c2 * (1 - p / 100f));
            }
            return (int)Math.Round(255 * (1 - p / 100f));
        }
        if (c1 == 255)
        {
            if (c2 == 255)
            {
                return c1;
            }
            if (c2 != 0)
            {
                return c2 + (int)Math.Round(255 * (p / 100f)) - (int)Math.Round(c2 * (p / 100f));
            }
            return (int)Math.Round(255 * (p / 100f));
        }
        if (c2 != 0)
        {
            return c2 + (int)Math.Round(c1 * (p / 100f)) - (int)Math.Round(c2 * (p / 100f));
        }
        return (int)Math.Round(c1 * (p / 100f));
    }

    private void PaintHatchTexture(TextureStyle textureStyle, Color foreColor, Color backColor, RectangleF r)
    {
        // An empty foreground is replaced by black on a light background and white on a dark one,
        // as judged by colorRangeChecker.IsDark, so the pattern stays visible.
        if (foreColor.IsEmpty)
        {
            if (!colorRangeChecker.IsDark(backColor))
            {
                foreColor = Color.Black;
            }
            else
            {
                foreColor = Color.White;
            }
        }
        // A solid texture is a plain fill in the foreground color.
        if (textureStyle == TextureStyle.TextureSolid)
        {
            FillColorRectangle(foreColor, r);
            return;
        }
        // Each style maps to a GDI+ HatchStyle drawn with the foreground as the pattern color over
        // the background. This path always uses GetGraphics() and does not check UsePsCoversion().
        // TextureDarkCross and any style not listed draw nothing here.
        switch (textureStyle)
        {
            case TextureStyle.TextureDarkHorizontal:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.Horizontal, foreColor, backColor), r);
                break;
            case TextureStyle.TextureDarkVertical:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkVertical, foreColor, backColor), r);
                break;
            case TextureStyle.TextureDarkDiagonalDown:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor, backColor), r);
                break;
            case TextureStyle.TextureDarkDiagonalUp:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor, backColor), r);
                break;
            case TextureStyle.TextureDarkCross:
                break;
            case TextureStyle.TextureDarkDiagonalCross:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), r);
                break;
            case TextureStyle.TextureHorizontal:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightHorizontal, foreColor, backColor), r);
                break;
            case TextureStyle.TextureVertical:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightVertical, foreColor, backColor), r);
                break;
            case TextureStyle.TextureDiagonalDown:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor), r);
                break;
            case TextureStyle.TextureDiagonalUp:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor, backColor), r);
                break;
            case TextureStyle.TextureCross:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.Cross, foreColor, backColor), r);
                break;
            case TextureStyle.TextureDiagonalCross:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), r);
                break;
        }
    }
}
