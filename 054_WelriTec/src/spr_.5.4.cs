/*
 * Draws formatted text runs and builds image and colour effects for the spr᪺ renderer. DrawText
 * resolves a font through either the pdfFont path or the System.Drawing Font path, chosen by
 * bya(). It fills background and highlight rectangles inside the paragraph borders, then lets
 * SplitText cut the text at the end indices held in the TextFrameDrawingInfo items. It draws each
 * piece and moves X forward by the width each draw call returns. ToGrayscale and ToHalfTransparent
 * redraw an image through a GDI+ ColorMatrix, setContrast and multiplyMatrix build and combine 5×5
 * colour matrices, GetConvertLayoutRect snaps a layout rectangle to 0.75 steps and
 * ConvertTableCellWidth derives a cell's usable width.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class spr᪺ : RendererBase, IDisposable
{
    /// <summary>
    /// Produces a grayscale copy of the input image
    /// </summary>
    /// <param name="img">Image to convert</param>
    /// <returns>Grayscale image</returns>
    private Image ToGrayscale(Image img)
    {
        // The bitmap is filled with opaque white before drawing, so transparent source pixels come
        // out white rather than transparent.
        Bitmap bmp = new Bitmap(img.Width, img.Height);
        Graphics g = Graphics.FromImage(bmp);
        g.Clear(Color.White);
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;

        // GDI+ multiplies the row vector [R G B A 1] by this matrix, so each output channel gets
        // 0.299R + 0.587G + 0.114B and all three end up equal; the weights sum to 1, so white
        // stays white and pure red becomes gray level 0.299, while alpha passes through unchanged.
        float[][] transformMatrix =
             {
                new float[] { 0.299f, 0.299f, 0.299f, 0, 0},
                new float[] { 0.587f, 0.587f, 0.587f, 0, 0},
                new float[] { 0.114f, 0.114f, 0.114f, 0, 0},
                new float[] { 0,   0,   0,   1, 0},
                new float[] { 0,   0,   0,   0, 1}
            };
        ColorMatrix colorMatrix = new ColorMatrix(transformMatrix);
        ImageAttributes imgAttrib = new ImageAttributes();
        //Clear any Defaults that may be present
        imgAttrib.ClearColorMatrix();
        imgAttrib.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
        g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0, 0,
                                 img.Width, img.Height, GraphicsUnit.Pixel, imgAttrib);

        //Clearing resources
        g.Dispose();
        imgAttrib.Dispose();

        return bmp;
    }

    /// <summary>
    /// Produces a copy of the input image drawn at half opacity
    /// </summary>
    /// <param name="img">Image to fade</param>
    /// <returns>Half transparent image</returns>
    private Image ToHalfTransparent(Image img)
    {
        Bitmap bmp = new Bitmap(img.Width, img.Height);
        Graphics g = Graphics.FromImage(bmp);
        // Because the canvas is opaque white first, drawing at half alpha blends the source 50%
        // over white, so the result is a faded image whose pixels are opaque.
        g.Clear(Color.White);
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;

        ColorMatrix colorMatrix = new ColorMatrix();
        // A new ColorMatrix starts as the identity and Matrix33 scales alpha, so only opacity
        // changes: a source alpha of 255 is drawn at about 128.
        colorMatrix.Matrix33 = 0.5f;

        ImageAttributes attrib = new ImageAttributes();
        //Clear any Defaults that may be present
        attrib.ClearColorMatrix();
        attrib.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

        g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0, 0,
                                     img.Width, img.Height, GraphicsUnit.Pixel, attrib);

        g.Dispose();
        attrib.Dispose();
        return bmp;
    }

    /// <summary>
    /// Builds a matrix that scales the colour channels by a contrast factor and applies the opacity
    /// </summary>
    /// <param name="contrastValue">value from which the contrast factor is derived</param>
    /// <param name="opacity">opacity applied to the colours</param>
    /// <returns>The contrast matrix</returns>
    internal ColorMatrix setContrast(float contrastValue, float opacity)
    {
        // The factor is continuous at 0.5: below it the mapping is linear onto 0..1 (0.25 gives
        // 0.5), between 0.5 and 0.99 it follows a tangent curve (0.75 gives 1.1·tan(π/4)+1 = 2.1),
        // and above 0.99 it is pinned at 500.
        float contrast = 0.00f;
        if (contrastValue < 0.5f)
        {
            contrast = 2 * contrastValue;
        }
        else if (contrastValue > 0.99f)
        {
            contrast = 500f;
        }
        else
        {
            contrast = Math.Min(1.1f * (float)Math.Tan(Math.PI * (contrastValue - 0.5f)) + 1f, 500f);
        }

        // temp goes into the translation row, so each colour channel becomes contrast·c + temp and
        // the alpha column is untouched; with opacity 0.5, temp = 0.5 − 0.5·contrast and the
        // mapping pivots on mid-gray, e.g. contrast 2 gives temp −0.5, keeping 0.5 at 0.5 and
        // sending 0.75 to 1.0.
        float temp = (float)((contrast * (opacity - 1.0f)) + opacity);
        float[][] transformMatrix =
            {
                new float[] { contrast, 0f, 0f, 0, 0},
                new float[] { 0f, contrast, 0f, 0, 0},
                new float[] { 0f, 0f, contrast, 0, 0},
                new float[] { 0,   0,   0,   1, 0},
                new float[] { temp, temp, temp, 0, 1}
            };

        ColorMatrix colorMatrix = new ColorMatrix(transformMatrix);
        return colorMatrix;
    }

    /// <summary>
    /// Multiplies contrastMat by src
    /// </summary>
    /// <param name="src">Right-hand matrix</param>
    /// <param name="contrastMat">Left-hand matrix</param>
    /// <returns>The product matrix</returns>
    private float[][] multiplyMatrix(float[][] src, float[][] contrastMat)
    {

        // Computes contrastMat × src with both read as 5×5, and smaller arrays throw
        // IndexOutOfRangeException; under the GDI+ row-vector convention, a colour passed through
        // the product is transformed by contrastMat first and by src second.
        float[][] destMatrix = new float[5][];
        for (int row = 0; row < 5; row++)
        {
            destMatrix[row] = new float[5];
            for (int col = 0; col < 5; col++)
            {
                float val = 0.0f;
                for (int crow = 0; crow < 5; crow++)
                {
                    val = val + contrastMat[row][crow] * src[crow][col];
                }
                destMatrix[row][col] = val;
            }
        }
        return destMatrix;
    }

    internal void DrawText(string text, CharacterFormat ownerFormat, ParagraphFormat paraFormat, RectangleF layoutRect, float widthspace, TextFrameDrawingInfo _state)
    {
        // Defaults the character category to Ascii for callers that pass none.
        DrawText(text, ownerFormat, paraFormat, layoutRect, widthspace, _state, CharacterCategory.Ascii);
    }

    internal void DrawText(string text, CharacterFormat ownerFormat, ParagraphFormat paraFormat, RectangleF layoutRect, float widthspace, TextFrameDrawingInfo _state, CharacterCategory charType)
    {
        // Null text or a zero-height rectangle draws nothing, not even the backgrounds.
        if (text == null)
            return;

        if (layoutRect.Height == 0f)
            return;

        float spaceWidth = 0;
        // The casts expect ownerFormat to be an sprឋ whose Format is an sprᲆ; the small-caps flag,
        // spacing and scale are stored on _state before it is handed to SplitText and to each draw
        // call.
        sprᲆ fontState = ((sprឋ)ownerFormat).Format as sprᲆ;
        _state.IsEnabled = fontState.IsSmallCaps();
        _state.Offset = fontState.GetCharacterSpacing();
        _state.Scale = fontState.GetTextScale();
        _ = _state.TextDirection;
        Font textFont = null;
        StringFormat strFormat = null;
        Color textColor = Color.Black;
        __ndf9c5f253ebabc29df565b46 pdfFont = null;

        // The first branch sets only pdfFont and the second only textFont and strFormat, so
        // strFormat stays null on the first path and each later call receives whichever font was
        // set.
        if (bya())
        {
            if (caa)
            {
                pdfFont = ᜀ(ownerFormat, charType);
            }
            else
            {
                // fontRect is a copy of the struct, so whatever the ref call writes back leaves
                // layoutRect unchanged.
                RectangleF fontRect = layoutRect;
                pdfFont = ᜂ(bzx, ownerFormat, ref fontRect);
            }
        }
        else
        {
            if (caa)
            {
                textFont = ᜁ(ownerFormat, charType);
            }
            else
            {
                RectangleF fontRect = layoutRect;
                textFont = ᜁ(bzx, ownerFormat, ref fontRect);
            }

            strFormat = ᜁ(ownerFormat);
            // When ᜄ(bzx) holds and bzw has a paragraph style, that style's character format
            // replaces ownerFormat as the source of the string format.
            if (ᜄ(bzx) && bzw != null && bzw.ParaStyle != null)
                strFormat = ᜁ(bzw.ParaStyle.CharacterFormat);
        }

        textColor = ᜀ(ownerFormat);

        #region Shading(Paragraph)
        float height = layoutRect.Height;
        float y = layoutRect.Y;
        // Shading is kept between the paragraph's top and bottom borders: Y 100, height 20, top
        // border 1 and bottom 2 give y 101 and height 17, and both fills below use these values.
        if (paraFormat != null)
        {
            height = layoutRect.Height - paraFormat.Borders.Bottom.LineWidth - paraFormat.Borders.Top.LineWidth;
            y = layoutRect.Y + paraFormat.Borders.Top.LineWidth;
        }
        #endregion Shading(Paragraph)

        #region Shading(CharacterFormat)
        Color clrTextBG = ownerFormat.TextBackgroundColor;
        // The character background spans widthspace rather than layoutRect.Width and is drawn only
        // when ownerFormat.ᜇ(9) is true.
        if (!clrTextBG.IsEmpty && ownerFormat.ᜇ(9))
        {
            ᜀ(ownerFormat.TextBackgroundColor, new RectangleF(layoutRect.X, y, widthspace, height));
        }
        #endregion Shading(CharacterFormat)

        #region Color
        // The highlight is filled after the character background, so it covers it where they
        // overlap, and it spans the full layoutRect.Width.
        if (ownerFormat.HighlightColor != Color.Empty && ownerFormat.ᜇ(20))
        {
            Color fhigitalColor = ownerFormat.HighlightColor;
            // System.Drawing Color equality also compares the known-color identity, so only the
            // named Green and Gold are remapped, not equal ARGB values built another way.
            if (fhigitalColor == Color.Green)
            {
                fhigitalColor = Color.FromArgb(255, 0, 255, 0);
            }
            if (fhigitalColor == Color.Gold)
            {
                fhigitalColor = Color.FromArgb(255, 128, 128, 0);
            }
            if (fhigitalColor.Name == BookmarkStart.DEF_MARKER)
            {
                fhigitalColor = Color.FromArgb(255, 128, 128, 128);
            }
            ᜀ(fhigitalColor, new RectangleF(layoutRect.X, y, layoutRect.Width, height));
        }
        #endregion

        // SplitText can stop early and leave trailing slots null, which is why a null piece ends
        // the method below instead of being skipped.
        string[] strPieces = SplitText(text, _state);

        for (int i = 0; i < strPieces.Length; ++i)
        {
            text = strPieces[i];
            if (text == null)
                return;

            // spaceWidth is the width returned by the previous piece's draw call (0 for the
            // first), so each piece starts where the last one ended and the rectangle shrinks by
            // the same amount.
            layoutRect.X = layoutRect.X + spaceWidth;
            // toJudgeNext is true for every piece except the last.
            bool toJudgeNext = ((i == strPieces.Length - 1) ? false : true);

            layoutRect.Width = layoutRect.Width - spaceWidth;

            // U+001E and the soft hyphen U+00AD are both drawn as '&', and U+0016 is drawn as a
            // space, before any case change.
            string str = text.Replace('\u001e'.ToString(), "&");

            text = str.Replace('\x00ad'.ToString(), "&");
            text = text.Replace('\u0016', ' ');

            if (fontState.IsAllCaps())
                text = text.ToUpper();

            // Only while caa is set, which within one call means the first piece, the width is
            // replaced by this piece's measured width; small caps use the measuring overload with
            // the extra true argument.
            if (caa)
            {
                if (fontState.IsSmallCaps())
                {
                    SizeF size = bya()
                        ? ᜀ(text, pdfFont, (StringFormat)null, true)
                        : ᜀ(text, textFont, (StringFormat)null, true);
                    layoutRect.Width = size.Width;
                }
                else
                {
                    SizeF size = bya()
                        ? ᜀ(text, pdfFont, (StringFormat)null)
                        : ᜁ(text, textFont, (StringFormat)null);
                    layoutRect.Width = size.Width;
                }
            }

            // Emboss and engrave each draw a black copy shifted 0.2 down-right or up-left before
            // the main text, so the coloured text lands on top; the widths they return are
            // overwritten by the main draw.
            if (ownerFormat.Emboss)
            {
                RectangleF embossRect = new RectangleF(layoutRect.X + 0.2f, layoutRect.Y + 0.2f, layoutRect.Width, layoutRect.Height);
                if (bya())
                    spaceWidth = ᜀ(text, _state, pdfFont, Color.Black, embossRect, strFormat, toJudgeNext);
                else
                    spaceWidth = ᜀ(text, _state, textFont, Color.Black, embossRect, strFormat, toJudgeNext);
            }

            if (ownerFormat.Engrave)
            {
                RectangleF engraveRect = new RectangleF(layoutRect.X - 0.2f, layoutRect.Y - 0.2f, layoutRect.Width, layoutRect.Height);
                if (bya())
                    spaceWidth = ᜀ(text, _state, pdfFont, Color.Black, engraveRect, strFormat, toJudgeNext);
                else
                    spaceWidth = ᜀ(text, _state, textFont, Color.Black, engraveRect, strFormat, toJudgeNext);
            }

            // When ᜆ(text) holds, an empty string is drawn instead, through the same call, so
            // spaceWidth still comes from it.
            if (ᜆ(text))
            {
                if (bya())
                    spaceWidth = ᜀ("", _state, pdfFont, textColor, layoutRect, strFormat, toJudgeNext);
                else
                    spaceWidth = ᜀ("", _state, textFont, textColor, layoutRect, strFormat, toJudgeNext);
            }
            else
            {
                if (bya())
                    spaceWidth = ᜀ(text, _state, pdfFont, textColor, layoutRect, strFormat, toJudgeNext);
                else
                    spaceWidth = ᜀ(text, _state, textFont, textColor, layoutRect, strFormat, toJudgeNext);
            }

            // Clearing caa here stops later pieces from being re-measured, and the field stays
            // false after this call returns.
            caa = false;
        }
    }

    /// <summary>
    /// Each item's Width() is used as an end index into text, so the values must rise and stay
    /// within its length or Substring throws ArgumentOutOfRangeException; e.g. "abcdef" with widths
    /// 2 and 4 gives "ab", "cd", "ef".
    /// </summary>
    private string[] SplitText(string text, TextFrameDrawingInfo _state)
    {
        if (_state.Items == null)
        {
            string[] value = new string[1];
            value[0] = text;
            return value;
        }

        // The array has one slot more than there are items, so an empty item list returns a single
        // slot holding the whole text.
        string[] spilt = new string[_state.Items.Count + 1];
        if (_state.Items.Count <= 0)
        {
            spilt[0] = text;
            return spilt;
        }

        int start = 0;
        int flagIndex = _state.Items.Count;
        for (int i = 0; i < flagIndex; i++)
        {
            MarkerState bounds = _state.Items[i];

            // If a cut falls at the current start or at or after the second-last character, one
            // character becomes this piece and the rest the next one, and the method returns with
            // any later slots null; e.g. "abcdef" with a first width of 0 gives "a" and "bcdef".
            if (bounds.Width() >= text.Length - 1 || bounds.Width() == start)
            {
                spilt[i] = text.Substring(start, 1);
                ++start;
                spilt[i + 1] = text.Substring(start);
                return spilt;
            }

            spilt[i] = text.Substring(start, bounds.Width() - start);
            start = bounds.Width();

            // After the last item, the tail from its end index becomes the final piece.
            if (i == flagIndex - 1)
                spilt[i + 1] = text.Substring(start);
        }
        return spilt;
    }

    private bool IsOpaqueWhite(Color color)
    {
        // Compares channel values, so any fully opaque 255,255,255 colour matches, whatever its
        // name.
        if (color.A != byte.MaxValue)
            return false;
        if (color.B != byte.MaxValue)
            return false;
        if (color.R != byte.MaxValue)
            return false;
        if (color.G != byte.MaxValue)
            return false;
        return true;
    }

    private void NoOperation()
    {
    }

    /// <summary>
    /// Snaps x and y = Y + baselineOffset down to a multiple of 0.75 and enlarges the size, so the
    /// right edge X + width and the bottom edge layoutRect.Bottom stay where they were.
    /// </summary>
    private RectangleF GetConvertLayoutRect(RectangleF layoutRect, float width, float baselineOffset)
    {
        float x = layoutRect.X;
        float y = layoutRect.Y + baselineOffset;

        // Remainders of 0.02 or less after rounding to two places are left as they are, as are
        // negative coordinates, whose remainder is negative; x = 10 has remainder 0.25 and snaps
        // to 9.75, and when the snapped value still leaves a remainder of 0.03 or more, a further
        // 0.75 is subtracted.
        if (x % 0.75 != 0d && Math.Round(x % 0.75, 2) > 0.02)
        {
            float snappedX = (float)(x - Math.Round(x % 0.75, 2));
            if (snappedX % 0.75 < 0.03)
                x = (float)Math.Round(x - Math.Round(x % 0.75, 2), 2);
            else
                x = (float)Math.Round(x - Math.Round(x % 0.75, 2) - 0.75, 2);
        }

        if (y % 0.75 != 0d && Math.Round(y % 0.75, 2) > 0.02)
        {
            float snappedY = (float)(y - Math.Round(y % 0.75, 2));
            if (snappedY % 0.75 < 0.03)
                y = (float)Math.Round(y - Math.Round(y % 0.75, 2), 2);
            else
                y = (float)Math.Round(y - Math.Round(y % 0.75, 2) - 0.75, 2);
        }

        // Example: X 10 and width 20 give x 9.75 and width 20.25; Y 10, offset 0 and height 5 give
        // y 9.75 and height 5.25, while an offset that isn't snapped away cuts the height by that
        // offset.
        width += layoutRect.X - x;
        float height = layoutRect.Height + layoutRect.Y - y;
        return new RectangleF(x, y, width, height);
    }

    private float ConvertTableCellWidth(WelriTec.DocumentObject owner)
    {
        // The casts expect owner to be a ParagraphBase inside a table cell; otherwise the chain
        // yields null and the property access below throws NullReferenceException.
        WelriTec.TableCell cell = (owner as WelriTec.Fields.ParagraphBase).OwnerParagraph.OwnerTextBody as WelriTec.TableCell;
        float cellSpacing = 0f;
        // A positive cell spacing is doubled, and spacing of zero or less counts as 0.
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0)
        {
            cellSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2;
        }

        float cellWidth = cell.LayoutWidth;
        float firstOffset = ((sprᯊ)cell).ᜁ().ᜠ().ᜅ() + ((sprᯊ)cell).ᜁ().ᜡ().ᜅ() - cellSpacing;
        float secondOffset = ((sprᯊ)cell).ᜁ().ᜠ().ᜇ() + ((sprᯊ)cell).ᜁ().ᜡ().ᜇ() - cellSpacing;

        // cellSpacing is subtracted inside each offset, so it is added back twice: LayoutWidth
        // 100, both offset sums 6 and CellSpacingEx 1 give 100 − (6 − 2) − (6 − 2) = 92.
        cellWidth = cellWidth - firstOffset - secondOffset;
        return cellWidth;
    }
}
