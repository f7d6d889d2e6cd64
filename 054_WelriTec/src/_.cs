internal partial class spr᪼ : RendererBase, System.IDisposable {
    /// <summary>
    /// Fills a cell's background, then widens it with edge strips on outer columns. Before filling
    /// it may pull the left edge of bounds to the right edge of the nearest earlier cell that is
    /// not a horizontal-merge continuation. The right edge stays fixed.
    /// </summary>
    private void FillCellBackground(System.Drawing.Color color, System.Drawing.RectangleF bounds, WelriTec.TableCell cell) {
        WelriTec.TableCell previous = cell;
        // A do-while, so the search starts at the immediate previous sibling, never at the cell
        // itself. It skips every sibling whose HorizontalMerge is Continue. A sibling that is not
        // a TableCell turns into null through the as cast, which ends the search with no
        // adjustment.
        do {
            previous = previous.PreviousSibling as WelriTec.TableCell;
        }
        while (previous != null && previous.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue);

        if (previous != null) {
            WelriTec.Table table = previous.OwnerRow.OwnerTable;

            // Cell spacing counts twice because spacing sits on both sides of the gap between two
            // cells. A table that is null or has zero spacing adds nothing.
            float thicknessSpace = 0f;
            if (table != null && table.TableFormat.CellSpacingEx > 0f) {
                //cell space = cellspacing * 2
                thicknessSpace = table.TableFormat.CellSpacingEx * 2f;
            }

            // Both values come from the found cell's CellLayout, not the current cell's. The
            // left-edge adjustment happens only when that layout reports its borders as resolved.
            bool adjust = (((LayoutElement2)previous).GetLayoutInfo() as CellLayout).IsBordersResolved;
            float offset = (((LayoutElement2)previous).GetLayoutInfo() as CellLayout).PaddingBottom;
            // Example: previous Right 100, PaddingBottom 2, CellSpacingEx 1.5 gives rx = 100 + 2 +
            // 3 = 105.
            float rx = previous.Bounds.Right + offset + thicknessSpace;

            // Continuing the example, bounds X 103 and Width 50 become X 105 and Width 48. Width
            // shrinks by rx - X so the right edge stays at 153. If rx is left of X, the width
            // grows instead.
            if (adjust && t.ᜀ(rx, bounds.Left, 0.001f) != 0) {
                bounds = new System.Drawing.RectangleF(rx, bounds.Y, bounds.Width - (rx - bounds.X), bounds.Height);
            }
        }

        ᜀ(color, bounds);

        // The strip width is half of the thicker of the top and bottom border lines. Top 1 and
        // bottom 3 give 1.5, which covers the gap a cleared side border would otherwise leave
        // uncoloured.
        float halfBorder = System.Math.Max(cell.CellFormat.Borders.Top.LineWidth / 2f, cell.CellFormat.Borders.Bottom.LineWidth / 2f);
        int index = (((LayoutElement2)cell).GetLayoutInfo() as CellLayout).ColumnIndex;

        // Only the first column with a cleared left border gets a strip, laid just outside the
        // filled area to its left.
        if (index == 0 && cell.CellFormat.Borders.Left.BorderType == WelriTec.Documents.BorderStyle.Cleared) {
            ᜀ(color, new System.Drawing.RectangleF(bounds.X - halfBorder, bounds.Y, halfBorder, bounds.Height));
        }
        // The last column is found by comparing the layout ColumnIndex with the row's cell count.
        // A matching cell with a cleared right border gets a strip starting at the filled area's
        // right edge.
        if (index == cell.OwnerRow.Cells.Count - 1 && cell.CellFormat.Borders.Right.BorderType == WelriTec.Documents.BorderStyle.Cleared) {
            ᜀ(color, new System.Drawing.RectangleF(bounds.Right, bounds.Y, halfBorder, bounds.Height));
        }
    }

    /// <summary>
    /// Picks one fill by background type. Any other type, or a Color type with zero or negative
    /// opacity, draws nothing.
    /// </summary>
    private void DrawBackground(WelriTec.Background background, System.Drawing.RectangleF bounds) {
        if (background.Type == WelriTec.Documents.BackgroundType.Color && background.Opacity > 0f) {
            System.Drawing.Color color = background.Color;
            // Opacity from 0 to 1 scales the existing alpha, truncating toward zero: A 255 at
            // opacity 0.5 gives 127. Opacity above 1 leaves the colour as it was.
            if (background.Opacity <= 1f) {
                int alpha = (int)(color.A * background.Opacity);
                color = System.Drawing.Color.FromArgb(alpha, (int)color.R, (int)color.G, (int)color.B);
            }
            // A colour whose alpha ends at 0, whether given that way or scaled down to it, is
            // skipped rather than painted.
            if (color.A != 0)
                FillBackgroundColor(color, bounds);
        }
        else if (background.Type == WelriTec.Documents.BackgroundType.Picture)
            DrawBackgroundPicture(background, bounds);
        else if (background.Type == WelriTec.Documents.BackgroundType.Gradient)
            FillGradient(background.Gradient, bounds);
        else if (background.Type == WelriTec.Documents.BackgroundType.Texture)
            FillTexture(background, bounds);
    }

    /// <summary>
    /// Plain colour fill, sharing the same ᜀ call that cell and shading fills use.
    /// </summary>
    private void FillBackgroundColor(System.Drawing.Color color, System.Drawing.RectangleF bounds) {
        ᜀ(color, bounds);
    }

    /// <summary>
    /// Builds a left-to-right blend from Color1 to Color2 across bounds.
    /// </summary>
    private void FillGradient(WelriTec.BackgroundGradient gradient, System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush =
            new System.Drawing.Drawing2D.LinearGradientBrush(bounds, gradient.Color1, gradient.Color2,
            System.Drawing.Drawing2D.LinearGradientMode.Horizontal);

        // When byr() is true, only Color1 is handed to ᜍ().ᜀ, so that path paints no blend between
        // the two colours.
        if (byr()) {
            ᜍ().ᜀ(gradient.Color1, bounds);
        }
        else {
            ᜐ().FillRectangle(linearGradientBrush, bounds);
        }
    }

    /// <summary>
    /// Draws nothing when either the background or its picture is null. The picture goes to ᜍ() or
    /// ᜐ() depending on byr(), as in the gradient fill.
    /// </summary>
    private void DrawBackgroundPicture(WelriTec.Background background, System.Drawing.RectangleF bounds) {
        if (background != null) {
            if (background.Picture != null) {
                if (byr()) {
                    ᜍ().ᜀ(background.Picture, bounds);
                }
                else
                    ᜐ().DrawImage(background.Picture, bounds);
            }
        }
    }

    /// <summary>
    /// Same null checks and byr() split as the picture fill. Off the byr() path, the picture is
    /// used as a repeating brush instead of being drawn once.
    /// </summary>
    private void FillTexture(WelriTec.Background background, System.Drawing.RectangleF bounds) {
        if (background != null) {
            if (background.Picture != null) {
                if (byr()) {
                    ᜍ().ᜀ(background.Picture, bounds);
                }
                else {
                    // The brush is created per call and disposed in finally, so it is released
                    // even if FillRectangle throws.
                    System.Drawing.TextureBrush textureBrush = new
                        System.Drawing.TextureBrush(background.Picture);
                    try {
                        ᜐ().FillRectangle(textureBrush, bounds);
                    }
                    finally {
                        if (textureBrush != null) {
                            textureBrush.Dispose();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when the cell's owner's owner is a Table marked IsTextBox, with a
    /// TextBoxFormat whose fill picture is set. A cell with no owner gives false.
    /// </summary>
    internal bool IsTextBoxCellWithPicture(WelriTec.TableCell cell) {
        if (cell.Owner != null) {
            if (cell.Owner.Owner is WelriTec.Table) {
                if ((cell.Owner.Owner as WelriTec.Table).IsTextBox) {
                    if ((cell.Owner.Owner as WelriTec.Table).TextBoxFormat != null) {
                        if ((cell.Owner.Owner as WelriTec.Table).TextBoxFormat.FillEfects.Picture != null) {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Fills with either a percentage shade or a hatch pattern. Which one depends on the text
    /// sprᵰ.ᜀ produces for the style.
    /// </summary>
    internal void FillShading(WelriTec.TextureStyle style, System.Drawing.Color foreColor, System.Drawing.Color backColor, System.Drawing.RectangleF bounds) {
        // When the style text contains the marker, the Replace chain strips it and the rest must
        // be a number. That number is parsed as a percentage on a 0–100 scale.
        if (sprᵰ.ᜀ(style).Contains(WelriTec.BookmarkStart.b("䈗䘙愛嘝䠟倡䤣䘥栧崩䄫㐭⨯嬱䄳䌵ᬷ䤹崻⨽吿䘁嬃дƆਈഊࠌࠎಐ䴒䌔ԖఘᴚԜ⸞倠",18))) {
            string str = sprᵰ.ᜀ(style).Replace(WelriTec.BookmarkStart.b("䈗䘙愛嘝䠟倡䤣䘥栧崩䄫㐭⨯嬱䄳䌵ᬷ䤹崻⨽吿䘁嬃дƆਈഊࠌࠎಐ䴒䌔ԖఘᴚԜ⸞倠", 18), "").Replace(WelriTec.BookmarkStart.b("䈗䘙愛嘝䠟倡䤣䘥栧崩䄫㐭⨯嬱䄳䌵ᬷ䤹崻⨽吿䘁嬃дƆਈഊࠌࠎಐ䴒䌔ԖఘᴚԜ⸞倠", 18), "").Replace(WelriTec.BookmarkStart.b("䈗䘙愛嘝䠟倡䤣䘥栧崩䄫㐭⨯嬱䄳䌵ᬷ䤹崻⨽吿䘁嬃дƆਈഊࠌࠎಐ䴒䌔ԖఘᴚԜ⸞倠", 18), WelriTec.BookmarkStart.b("䈗䘙愛嘝䠟倡䤣䘥栧崩䄫㐭⨯嬱䄳䌵ᬷ䤹崻⨽吿䘁嬃дƆਈഊࠌࠎಐ䴒䌔ԖఘᴚԜ⸞倠", 18));

            // float.Parse uses the current culture and throws FormatException if the remainder is
            // not a number. No fallback is attempted here.
            float percent = float.Parse(str);
            System.Drawing.Color shade = BlendColors(foreColor, backColor, percent);

            ᜀ(shade, bounds);
            return;
        }

        // Styles without the marker go to the hatch-pattern switch, using the caller's colours.
        FillTextureStyle(style, foreColor, backColor, bounds);
    }

    /// <summary>
    /// Same split as FillShading, but the style and both colours come from the cell. Its shade is
    /// computed by GetCellShadingColor.
    /// </summary>
    internal void FillCellShading(WelriTec.TableCell cell, System.Drawing.RectangleF bounds) {
        string str;
        float percent;

        if (sprᵰ.ᜀ(cell.TextureStyle).Contains(WelriTec.BookmarkStart.b("䈗䘙愛嘝䠟倡䤣䘥栧崩䄫㐭⨯嬱䄳䌵ᬷ䤹崻⨽吿䘁嬃дƆਈഊࠌࠎಐ䴒䌔ԖఘᴚԜ⸞倠", 1))) {
            str = sprᵰ.ᜀ(cell.TextureStyle).Replace(WelriTec.BookmarkStart.b("䈗䘙愛嘝䠟倡䤣䘥栧崩䄫㐭⨯嬱䄳䌵ᬷ䤹崻⨽吿䘁嬃дƆਈഊࠌࠎಐ䴒䌔ԖఘᴚԜ⸞倠", 1), "").Replace(WelriTec.BookmarkStart.b("䈗䘙愛嘝䠟倡䤣䘥栧崩䄫㐭⨯嬱䄳䌵ᬷ䤹崻⨽吿䘁嬃дƆਈഊࠌࠎಐ䴒䌔ԖఘᴚԜ⸞倠", 1), "").Replace(WelriTec.BookmarkStart.b("䈗䘙愛嘝䠟倡䤣䘥栧崩䄫㐭⨯嬱䄳䌵ᬷ䤹崻⨽吿䘁嬃дƆਈഊࠌࠎಐ䴒䌔ԖఘᴚԜ⸞倠", 1), WelriTec.BookmarkStart.b("䈗䘙愛嘝䠟倡䤣䘥栧崩䄫㐭⨯嬱䄳䌵ᬷ䤹崻⨽吿䘁嬃дƆਈഊࠌࠎಐ䴒䌔ԖఘᴚԜ⸞倠", 1));

            percent = float.Parse(str);
            System.Drawing.Color shade = GetCellShadingColor(cell, percent);
            ᜀ(shade, bounds);
            return;
        }
        FillTextureStyle(cell.TextureStyle, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, bounds);
    }

    /// <summary>
    /// Mixes fore and back channel by channel. Color.FromArgb with three values gives an opaque
    /// result whatever the inputs' alpha. An empty Color has R, G and B of 0, so it falls into the
    /// zero branches.
    /// </summary>
    private System.Drawing.Color BlendColors(System.Drawing.Color foreColor, System.Drawing.Color backColor, float percent) {
        int r = BlendComponent(foreColor.R, backColor.R, percent, foreColor.IsEmpty, backColor.IsEmpty);
        int g = BlendComponent(foreColor.G, backColor.G, percent, foreColor.IsEmpty, backColor.IsEmpty);
        int b = BlendComponent(foreColor.B, backColor.B, percent, foreColor.IsEmpty, backColor.IsEmpty);

        return System.Drawing.Color.FromArgb(r, g, b);
    }

    private System.Drawing.Color GetCellShadingColor(WelriTec.TableCell cell, float percent) {
        System.Drawing.Color result = System.Drawing.Color.Empty;

        int red = GetShadingComponent(cell.CellFormat.ForeColor.R, cell.CellFormat.BackColor.R, percent);
        int green = GetShadingComponent(cell.CellFormat.ForeColor.G, cell.CellFormat.BackColor.G, percent);
        int blue = GetShadingComponent(cell.CellFormat.ForeColor.B, cell.CellFormat.BackColor.B, percent);
        result = System.Drawing.Color.FromArgb(red, green, blue);
        return result;
    }

    /// <summary>
    /// Percent is on a 0–100 scale, and values outside it can push a channel outside 0–255.
    /// Color.FromArgb rejects such values with an ArgumentException. Both emptiness flags are
    /// passed in but play no part in this arithmetic.
    /// </summary>
    private int BlendComponent(int fore, int back, float percent, bool foreIsEmpty, bool backIsEmpty) {
        int result = 0;
        // A black fore over a black back yields 255 × (1 − p/100), e.g. p 25 gives 191. A black
        // fore over another back scales that back down: back 200 at p 25 gives 150.
        if (fore == 0x0) {
            if (back == 0x0) {
                result = (int)System.Math.Round((double)(255f * (1f - percent / 100f)));
            }
            else {
                result = (int)System.Math.Round((double)(back * (1f - percent / 100f)));
            }
        }
        else {
            // A white fore over a white back stays 255. Over a black back it gives 255 × p/100,
            // e.g. p 20 gives 51.
            if (fore == 0xff) {
                if (back == 0xff) {
                    result = fore;
                }
                else if (back == 0x0) {
                    result = (int)System.Math.Round((double)(255f * (percent / 100f)));
                }
                else {
                    // Moves from back toward 255, each product rounded separately. Back 100 at p
                    // 20 gives 100 + 51 − 20 = 131.
                    result = back + (int)System.Math.Round((double)(255f * (percent / 100f))) - (int)System.Math.Round((double)(back * (percent / 100f)));
                }
            }
            else {
                if (back == 0x0) {
                    result = (int)System.Math.Round((double)(fore * (percent / 100f)));
                }
                else {
                    // General case, back + (fore − back) × p/100 with separate rounding. Fore 200,
                    // back 100, p 50 gives 100 + 100 − 50 = 150. Fore nonzero over back 0 gives
                    // fore × p/100.
                    result = back + (int)System.Math.Round((double)(fore * (percent / 100f))) - (int)System.Math.Round((double)(back * (percent / 100f)));
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the same case table and rounding as BlendComponent, so cell shading and general shading
    /// give equal results for equal inputs.
    /// </summary>
    private int GetShadingComponent(int fore, int back, float percent) {

        int result = 0;
        if (fore == 0x0) {
            if (back == 0x0) {
                result = (int)System.Math.Round((double)(255f * (1f - (percent / 100f))));
            }
            else {
                result = (int)System.Math.Round((double)(back * (1f - (percent / 100f))));
            }
        }
        else {
            if (fore == 0xff) {
                if (back == 0xff) {
                    result = fore;
                }
                else if (back == 0x0) {
                    result = (int)System.Math.Round((double)(255f * (percent / 100f)));
                }
                else {
                    result = back + ((int)System.Math.Round((double)(255f * (percent / 100f)))) - ((int)System.Math.Round((double)(back * (percent / 100f))));
                }
            }
            else {
                if (back == 0x0) {
                    result = (int)System.Math.Round((double)(fore * (percent / 100f)));
                }
                else {
                    result = back + ((int)System.Math.Round((double)(fore * (percent / 100f)))) - ((int)System.Math.Round((double)(back * (percent / 100f))));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// An empty fore colour is replaced before drawing. It becomes Black when ᜦ.ᜀ(backColor) is
    /// false and White when it is true.
    /// </summary>
    private void FillTextureStyle(WelriTec.TextureStyle style, System.Drawing.Color foreColor, System.Drawing.Color backColor, System.Drawing.RectangleF bounds) {
        if (foreColor.IsEmpty) {
            if (!ᜦ.ᜀ(backColor))
                foreColor = System.Drawing.Color.Black;
            else
                foreColor = System.Drawing.Color.White;
        }

        // Solid fills with the fore colour alone. Every other listed style hatches fore over back.
        // A style not listed here draws nothing.
        switch (style) {
            case WelriTec.TextureStyle.TextureSolid:
                ᜀ(foreColor, bounds);
                break;
            case WelriTec.TextureStyle.TextureDarkHorizontal:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Horizontal, foreColor, backColor), bounds);
                break;
            case WelriTec.TextureStyle.TextureDarkVertical:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DarkVertical, foreColor, backColor), bounds);
                break;
            case WelriTec.TextureStyle.TextureDarkDiagonalDown:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal, foreColor, backColor), bounds);
                break;
            case WelriTec.TextureStyle.TextureDarkDiagonalUp:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal, foreColor, backColor), bounds);
                break;
            // TextureDarkDiagonalCross uses the same HatchStyle.DiagonalCross as
            // TextureDiagonalCross below, so the two render identically.
            case WelriTec.TextureStyle.TextureDarkDiagonalCross:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                break;
            case WelriTec.TextureStyle.TextureHorizontal:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightHorizontal, foreColor, backColor), bounds);
                break;
            case WelriTec.TextureStyle.TextureVertical:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightVertical, foreColor, backColor), bounds);
                break;
            case WelriTec.TextureStyle.TextureDiagonalDown:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal, foreColor, backColor), bounds);
                break;
            case WelriTec.TextureStyle.TextureDiagonalUp:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal, foreColor, backColor), bounds);
                break;
            case WelriTec.TextureStyle.TextureCross:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Cross, foreColor, backColor), bounds);
                break;
            case WelriTec.TextureStyle.TextureDiagonalCross:
                ᜐ().FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                break;
        }
    }
}
