/*
 * Paints table-cell and shape backgrounds onto the renderer's graphics surface. RenderBackground
 * picks a path by background type: solid colours go to RenderBackgroundPainter, while gradients,
 * pictures and textures use GDI+ brushes or, when IsHighContrast is set, the high-contrast
 * renderer. Percentage shading styles are mixed into one solid colour through Combine and Percent,
 * and the other texture styles become hatch patterns. The cell overload that takes a colour also
 * widens the fill so that no gap is left next to a merged neighbour or a cleared outer border.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using System.Drawing.Drawing2D;
using System.Resources;
using WelriTec.Fields;
namespace WelriTec

{
    internal partial class DocRen : DocumentRenderer, IDisposable
    {
        #region render cell background

        /// <summary>
        /// Fills a cell with a solid colour and stretches the fill to meet the previous unmerged
        /// cell and, where the outer side border is cleared, over the table edge.
        /// </summary>
        private void RenderCellBackground(Color clr, RectangleF cellRect, TableCell cell)
        {
            Table table = null;
            bool isBgMerged = false;
            float cellRightPos = 0;
            float borderWidth = 0;
            int currentCellIndex = 0;
            // Starts from the cell itself so the loop below steps at least one sibling back.
            TableCell prevCell = cell;
            // Skips siblings whose HorizontalMerge is Continue, stopping at the nearest cell that
            // starts or lacks a merge, or at null when none is left.
            do
            {
                prevCell = prevCell.PreviousSibling as TableCell;
            } while (prevCell != null && prevCell.CellFormat.HorizontalMerge == CellMerge.Continue);

            if (prevCell != null)
            {
                table = prevCell.OwnerRow.OwnerTable;
                float cellSpacing = 0;
                if (table != null && table.TableFormat.CellSpacingEx > 0)
                {
                    // CellSpacingEx is doubled, so a spacing of 1.5 adds 3 to the previous cell's
                    // right edge.
                    cellSpacing = table.TableFormat.CellSpacingEx * 2;
                }
                isBgMerged = ((prevCell as IWidget).GetOwner() as LayoutInfo).IsMerged();
                float prevCellSpacing = ((prevCell as IWidget).GetOwner() as LayoutInfo).GetCellSpacing();
                cellRightPos = prevCell.Bounds.Right + prevCellSpacing + cellSpacing;
                // When the previous cell is merged and its right edge differs from this cell's
                // left by more than 0.001, the left edge moves and the right edge stays. Example:
                // right edge 100, cellRect X 102 and width 50 give diff -2, so the new rect is X
                // 100, width 52, still ending at 152.
                if (isBgMerged && FloatHelper.Compare(cellRightPos, cellRect.Left, 0.001f) != 0)
                {
                    float diff = cellRightPos - cellRect.X;
                    cellRect = new RectangleF(cellRightPos, cellRect.Y, cellRect.Width - diff, cellRect.Height);
                }
            }

            RenderBackgroundPainter(clr, cellRect);
            // Half of the thicker of the top and bottom borders: widths 2 and 1 give 1.
            borderWidth = Math.Max(cell.CellFormat.Borders.Top.LineWidth / 2f, cell.CellFormat.Borders.Bottom.LineWidth / 2f);
            // The index comes from the layout info, not from the row's Cells collection, and is
            // compared with the cell count below.
            currentCellIndex = ((cell as IWidget).GetOwner() as LayoutInfo).GetIndex();
            // The first cell with a cleared left border gets an extra strip of borderWidth just
            // left of its rect.
            if (currentCellIndex == 0 && cell.CellFormat.Borders.Left.BorderType == BorderStyle.Cleared)
            {
                RenderBackgroundPainter(clr, new RectangleF(cellRect.X - borderWidth, cellRect.Y, borderWidth, cellRect.Height));
            }

            // The last cell with a cleared right border gets an extra strip of borderWidth just
            // right of its rect.
            if (currentCellIndex == cell.OwnerRow.Cells.Count - 1 && cell.CellFormat.Borders.Right.BorderType == BorderStyle.Cleared)
            {
                RenderBackgroundPainter(clr, new RectangleF(cellRect.Right, cellRect.Y, borderWidth, cellRect.Height));
            }
        }

        /// <summary>
        /// Dispatches on background type; gradient, picture and texture paint and return at once,
        /// and unknown types paint nothing.
        /// </summary>
        private void RenderBackground(Background background, RectangleF cellRect)
        {
            Color bgColor;
            int alpha;
            BackgroundType type;
            type = background.Type;
            switch (type)
            {
                case BackgroundType.Gradient:
                    RenderCellBackground(background.Gradient, cellRect);
                    return;
                case BackgroundType.Picture:
                    RenderBackgroundImage(background, cellRect);
                    return;
                case BackgroundType.Texture:
                    RenderBackgroundTexture(background, cellRect);
                    return;
                case BackgroundType.Color:
                    // An opacity of zero or less paints nothing.
                    if (!(background.Opacity > 0))
                        return;
                    bgColor = background.Color;
                    // Opacity in (0, 1] scales the alpha with truncation: alpha 255 at 0.5 gives
                    // 127. A value above 1 keeps the colour's own alpha.
                    if (background.Opacity > 0 && background.Opacity <= 1)
                    {
                        alpha = (int)(bgColor.A * background.Opacity);
                    }
                    else
                    {
                        alpha = bgColor.A;
                    }
                    if (alpha != bgColor.A)
                    {
                        bgColor = Color.FromArgb(alpha, bgColor.R, bgColor.G, bgColor.B);
                    }
                    break;
                default:
                    return;
            }

            // Only the Color case reaches here, so bgColor is always assigned; fully transparent
            // or empty colours are skipped.
            if (bgColor.IsEmpty || bgColor.A == 0) return;

            RenderCellBackground(bgColor, cellRect);
        }

        private void RenderCellBackground(Color clr, RectangleF cellRect)
        {
            RenderBackgroundPainter(clr, cellRect);
        }
        /// <summary>
        /// Draws a horizontal gradient from Color1 at the left edge to Color2 at the right.
        /// </summary>
        private void RenderCellBackground(BackgroundGradient gradientFormat, RectangleF cellRect)
        {
            LinearGradientBrush lgb = new LinearGradientBrush(cellRect, gradientFormat.Color1, gradientFormat.Color2, LinearGradientMode.Horizontal);
            // High-contrast mode replaces the gradient with a solid fill of Color1.
            if (IsHighContrast())
            {
                GetHighContrastRenderer().RenderCellBackground(gradientFormat.Color1, cellRect);
                return;
            }
                GetGraphics().FillRectangle(lgb, cellRect);
        }
        /// <summary>
        /// DrawImage with a RectangleF scales the picture to fill clipRect; nothing is drawn when
        /// the background or its picture is null.
        /// </summary>
        private void RenderBackgroundImage(Background format, RectangleF clipRect)
        {
            if (null != format && null != format.Picture)
            {
                if (IsHighContrast())
                    GetHighContrastRenderer().RenderCellBackground(format.Picture, clipRect);
                else
                    GetGraphics().DrawImage(format.Picture, clipRect);
            }
        }

        /// <summary>
        /// Unlike the picture path, the texture brush tiles the image at its own size across the
        /// rect. The brush is disposed after the single fill.
        /// </summary>
        private void RenderBackgroundTexture(Background value, System.Drawing.RectangleF rectangleF)
        {
            if (null != value && null != value.Picture)
            {
                if (IsHighContrast())
                {
                    GetHighContrastRenderer().RenderCellBackground(value.Picture, rectangleF);
                    return;
                }
                using (TextureBrush tb = new TextureBrush(value.Picture))
                {
                    GetGraphics().FillRectangle(tb, rectangleF);
                }
            }
        }
        /// <summary>
        /// Returns true only when the cell's owner's owner is a Table that is a text box and has a
        /// TextBoxFormat with a fill picture; any null link on the way gives false.
        /// </summary>
        internal bool isHighContrastMode(TableCell cell)
        {
            if (cell.Owner == null)
                return false;

            if (cell.Owner.Owner == null)
                return false;

            if (!(cell.Owner.Owner is Table))
                return false;

            else if ((cell.Owner.Owner as Table).TextBoxFormat == null || (cell.Owner.Owner as Table).TextBoxFormat.FillEfects.Picture == null)
                return false;

            else if (!(cell.Owner.Owner as Table).IsTextBox)
                return false;

            return true;
        }
        /// <summary>
        /// Percentage styles become one blended solid colour, and every other style goes to the
        /// hatch-pattern painter.
        /// </summary>
        internal void RenderCellBackground(TextureStyle textureStyle, Color backColor, Color foreColor, RectangleF cellRect)
        {
            if (TextureStyleConverter.GetName(textureStyle).Contains("TexturePercent"))
            {
                // The number is cut out of the style's name: a name like TexturePercent12Point5
                // becomes "12.5". Single.Parse throws a FormatException if what remains is not a
                // number.
                string percent = TextureStyleConverter.GetName(textureStyle).Replace("TexturePercent", "").Replace("Point", ".").Replace("Pct", "");
                float pencentNumber = Single.Parse(percent);
                // Passes back before fore, so Percent treats back as z and fore as a and returns
                // fore*(1-p)+back*p. Example: p 25, back 255, fore 0 gives 64.
                Color color = Combine(backColor, foreColor, pencentNumber);
                RenderBackgroundPainter(color, cellRect);
            }
            else
                RenderTexturePattern(textureStyle, backColor, foreColor, cellRect);

        }

        /// <summary>
        /// Parses the percent from the cell's own TextureStyle in the same way as the overload
        /// above.
        /// </summary>
        internal void RenderCellBackground(TableCell cell, RectangleF cellRect)
        {
            if (TextureStyleConverter.GetName(cell.TextureStyle).Contains("TexturePercent"))
            {
                string percent = TextureStyleConverter.GetName(cell.TextureStyle).Replace("TexturePercent", "").Replace("Point", ".").Replace("Pct", "");
                float pencentNumber = Single.Parse(percent);
                Color color = Combine(cell, pencentNumber);
                RenderBackgroundPainter(color, cellRect);
            }
            // Runs for every texture style, including the percentage ones already painted above.
            RenderCellBackground(cell, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, cellRect);
        }

        /// <summary>
        /// Builds an opaque colour whose channels each come from Percent; alpha is not carried over
        /// from either input.
        /// </summary>
        private Color Combine(Color backColor, Color foreColor, float percent)
        {
            int red = 0;
            int green = 0;
            int blue = 0;
            red = Percent((int)backColor.R, (int)foreColor.R, percent, backColor.IsEmpty, foreColor.IsEmpty);
            green = Percent((int)backColor.G, (int)foreColor.G, percent, backColor.IsEmpty, foreColor.IsEmpty);
            blue = Percent((int)backColor.B, (int)foreColor.B, percent, backColor.IsEmpty, foreColor.IsEmpty);
            return Color.FromArgb(red, green, blue);
        }
        /// <summary>
        /// Here the fore colour is z and the back colour is a, so the result leans toward the back
        /// colour as the percent falls. Example: fore black, back white, 20 percent gives 204 per
        /// channel.
        /// </summary>
        private Color Combine(TableCell cell, float percent)
        {
            Color color = Color.Empty;
            int red = 0;
            int green = 0;
            int blue = 0;
            red = Percent((int)cell.CellFormat.ForeColor.R, (int)cell.CellFormat.BackColor.R, percent);
            green = Percent((int)cell.CellFormat.ForeColor.G, (int)cell.CellFormat.BackColor.G, percent);
            blue = Percent((int)cell.CellFormat.ForeColor.B, (int)cell.CellFormat.BackColor.B, percent);
            color = Color.FromArgb(red, green, blue);
            return color;
        }
        /// <summary>
        /// Mixes the two channels as a*(1-p/100) + z*p/100, rounded part by part. Example: z 100, a
        /// 200, percent 50 gives 200+50-100 = 150. The one special case is z and a both 0, where a
        /// counts as 255: 25 percent gives 191.
        /// </summary>
        private int Percent(int z, int a, float percent, bool backColorIsEmpty, bool foreColorIsEmpty)
        {
            int value = 0;
            if (z == 0)
            {
                if (a == 0)
                {
                    // Both channels zero: the result fades from white at 0 percent to black at 100
                    // percent.
                    value = (int)(System.Math.Round(255 * (1 - percent / 100)));
                }
                else
                {
                    value = (int)(System.Math.Round(a * (1 - percent / 100)));
                }
            }
            else if (z == 255)
            {
                if (a == 255)
                {
                    value = z;
                }
                else if (a == 0)
                {
                    value = (int)(System.Math.Round(255 * (percent / 100)));
                }
                else
                {
                    // Same weighting as the general branch with z fixed at 255.
                    value = a + (int)(System.Math.Round(255 * (percent / 100))) - (int)(System.Math.Round(a * (percent / 100)));
                }
            }
            else if (a == 0)
            {
                value = (int)(System.Math.Round(z * (percent / 100)));
            }
            else
            {
                value = a + (int)(System.Math.Round(z * (percent / 100))) - (int)(System.Math.Round(a * (percent / 100)));
            }
            return value;
        }
        /// <summary>
        /// Gives the same results as the five-argument overload, without the two empty flags.
        /// </summary>
        private int Percent(int z, int a, float percent)
        {
            int value = 0;
            if (z == 0)
            {
                if (a == 0)
                {
                    value = (int)(System.Math.Round(255 * (1 - percent / 100)));
                }
                else
                {
                    value = (int)(System.Math.Round(a * (1 - percent / 100)));
                }
            }
            else if (z == 255)
            {
                if (a == 255)
                {
                    value = z;
                }
                else if (a == 0)
                {
                    value = (int)(System.Math.Round(255 * (percent / 100)));
                }
                else
                {
                    value = a + (int)(System.Math.Round(255 * (percent / 100))) - (int)(System.Math.Round(a * (percent / 100)));
                }
            }
            else if (a == 0)
            {
                value = (int)(System.Math.Round(z * (percent / 100)));
            }
            else
            {
                value = a + (int)(System.Math.Round(z * (percent / 100))) - (int)(System.Math.Round(a * (percent / 100)));
            }
            return value;
        }
        private void RenderTexturePattern(TextureStyle textureStyle, Color backColor, Color foreColor, RectangleF cellRect)
        {
            // With no back colour, one is chosen to contrast with the fore colour: white if
            // IsDarkColor reports the fore colour dark, otherwise black.
            if (backColor.IsEmpty)
            {
                if (ᜦ.IsDarkColor(foreColor))
                {
                    backColor = Color.White;
                }
                else
                {
                    backColor = Color.Black;
                }
            }
            TextureStyle txStyle = textureStyle;
            // A solid texture fills with the back colour only and ignores the fore colour.
            if (txStyle == TextureStyle.TextureSolid)
            {
                RenderBackgroundPainter(backColor, cellRect);
                return;
            }
            switch (txStyle)
            {
                /*darkteXtuRE*/
                case TextureStyle.TextureDarkHorizontal:
                    // HatchBrush takes the line colour first, so the pattern lines use backColor
                    // and the gaps use foreColor.
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.Horizontal, backColor, foreColor), cellRect);
                    break;
                case TextureStyle.TextureDarkVertical:
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkVertical, backColor, foreColor), cellRect);
                    break;
                case TextureStyle.TextureDarkDiagonalDown:
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkDownwardDiagonal, backColor, foreColor), cellRect);
                    break;

                case TextureStyle.TextureDarkDiagonalUp:
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkUpwardDiagonal, backColor, foreColor), cellRect);
                    break;

                case TextureStyle.TextureDarkCross:
                    break;
                case TextureStyle.TextureDarkDiagonalCross:
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, backColor, foreColor), cellRect);
                    break;
                /*TeXturE*/

                case TextureStyle.TextureHorizontal:
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightHorizontal, backColor, foreColor), cellRect);
                    break;
                case TextureStyle.TextureVertical:
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightVertical, backColor, foreColor), cellRect);
                    break;
                case TextureStyle.TextureDiagonalDown:
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightDownwardDiagonal, backColor, foreColor), cellRect);
                    break;
                case TextureStyle.TextureDiagonalUp:
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightUpwardDiagonal, backColor, foreColor), cellRect);
                    break;
                case TextureStyle.TextureCross:
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.Cross, backColor, foreColor), cellRect);
                    break;
                case TextureStyle.TextureDiagonalCross:
                    GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, backColor, foreColor), cellRect);
                    break;
                // Any other style paints nothing.
                default:
                    break;
            }
        }
        #endregion

    }
}
