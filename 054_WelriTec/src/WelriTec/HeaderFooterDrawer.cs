/*
 * Image colour conversion and text drawing helpers for a GDI+-based renderer. BlackWhiteImage and
 * TransparentImage redraw an image through a ColorMatrix onto a fresh white bitmap.
 * GetInfraredColorMatrix builds a per-channel gain matrix, and CombineMatrix multiplies two 5x5
 * matrices. DrawString first paints the background and highlight rectangles, then splits the text
 * with SplitStringByRanges at the offsets held in pages. It then draws each piece in turn, moving
 * the next piece right by the width the previous draw returned. The inherited fields car, cao and
 * can steer font selection, and car is cleared after the first piece, so the change outlasts the
 * call.
 */
using System;
using System.Text;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Drawing;
using System.Resources;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;



namespace WelriTec
{
    internal partial class HeaderFooterDrawer : cj, IDisposable
    {
        /// <summary>
        /// Returns a new bitmap of the same size. Each colour channel becomes the luma sum 0.299R +
        /// 0.587G + 0.114B, and alpha is unchanged. The canvas is cleared to white first, so
        /// transparent source pixels come out white.
        /// </summary>
        private Image BlackWhiteImage(Image image)
        {

            //create a blank bitmap the same size as original
            Bitmap newBitmap = new Bitmap(image.Width, image.Height);

            //get a graphics object from the new image
            using (Graphics g = Graphics.FromImage(newBitmap))
            {
                //create the grayscale ColorMatrix
                g.Clear(Color.White);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // In GDI+ each row is the weight one input channel gives every output channel.
                // With all three columns identical, R, G and B receive the same grey value; for
                // pure red (1,0,0) that value is 0.299.
                float[][] colorMatrixElements = { 
  new float[] {0.299f,  0.299f,  0.299f,  0,  0},
  new float[] {0.587f,  0.587f,  0.587f,  0,  0},
  new float[] {0.114f,  0.114f,  0.114f,  0,  0},
  new float[] {     0,       0,       0,  1,  0},
  new float[] {     0,       0,       0,  0,  1}};
                ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
                ImageAttributes attributes = new ImageAttributes();
                attributes.ClearColorMatrix();

                attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default,
                                          ColorAdjustType.Bitmap);
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height),

                            0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                g.Dispose();
                attributes.Dispose();
            }
            return newBitmap;
        }

        /// <summary>
        /// Returns a new bitmap holding the image drawn at half opacity over opaque white, which
        /// blends every pixel halfway toward white.
        /// </summary>
        private Image TransparentImage(Image image)
        {
            Bitmap newBitmap = new Bitmap(image.Width, image.Height);

            //get a graphics object from the new image
            using (Graphics g = Graphics.FromImage(newBitmap))
            {
                g.Clear(Color.White);

                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                ColorMatrix colorMatrix = new ColorMatrix();
                // Matrix33 scales the alpha channel, so an opaque pixel is drawn at alpha 0.5.
                colorMatrix.Matrix33 = 0.5f;  //transparency setting as float 0.0 - 1.0
                ImageAttributes attributes = new ImageAttributes();
                attributes.ClearColorMatrix();

                attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default,
                                          ColorAdjustType.Bitmap);
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height),

                            0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                g.Dispose();
                attributes.Dispose();
            }
            return newBitmap;
        }




        /// <summary>
        /// Builds a matrix that multiplies R, G and B by one gain and adds a fixed offset. With
        /// gain a and offset a*(b-1)+b, input 1-b always maps to b, so the gain stretches contrast
        /// around that pivot.
        /// </summary>
        internal ColorMatrix GetInfraredColorMatrix(float amountOfCorrection, float baseAmount)
        {
            float amountOfInfrared;

            // The gain grows with amountOfCorrection and is continuous at 0.5: 0.25 gives 0.5, 0.5
            // gives 1, 0.75 gives 1.1*tan(pi/4)+1 = 2.1, and anything above 0.99 is pinned at 500.
            if (amountOfCorrection > 0.99f)
            {
                amountOfInfrared = 500;
            }
            else if (amountOfCorrection < 0.5f)
            {
                amountOfInfrared = 2 * amountOfCorrection;
            }
            else
            {
                amountOfInfrared = Math.Min(1.1f * (float)Math.Tan(Math.PI * (amountOfCorrection - 0.5f)) + 1f, 500f);
            }

            // For example, gain 2.1 and baseAmount 0.5 give an offset of 2.1*(-0.5)+0.5 = -0.55,
            // so input 0.5 stays at 0.5.
            float blackValue = amountOfInfrared * (baseAmount - 1) + baseAmount;

            float[][] colorMatrixElements = {
    new float[] {amountOfInfrared,                 0,                 0,  0,  0},
    new float[] {               0,  amountOfInfrared,                 0,  0,  0},
    new float[] {               0,                 0,  amountOfInfrared,  0,  0},
    new float[] {               0,                 0,                 0,  1,  0},
    new float[] {      blackValue,        blackValue,        blackValue,  0,  1}};

            ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
            return colorMatrix;
        }

        /// <summary>
        /// Returns matrix2 × matrix1, with product[i][j] = sum over k of
        /// matrix2[i][k]*matrix1[k][j]. Under GDI+ row-vector colours this applies matrix2 first
        /// and then matrix1. Both inputs must be at least 5x5.
        /// </summary>
        private float[][] CombineMatrix(float[][] matrix1, float[][] matrix2)
        {
            float[][] product = new float[5][];

            for (int i = 0; i < 5; i++)
            {
                product[i] = new float[5];

                for (int j = 0; j < 5; j++)
                {
                    product[i][j] = 0.0f;

                    for (int k = 0; k < 5; k++)
                    {
                        product[i][j] += matrix2[i][k] * matrix1[k][j];
                    }
                }
            }

            return product;
        }
        /// <summary>
        /// Uses CharacterCategory.Ascii for the font lookup.
        /// </summary>
        internal void DrawString(string s, CharacterFormat format, ParagraphFormat paragraphFormat, RectangleF bounds, float singleTabWidth, sprᯮ pages)
        {
            DrawString(s, format, paragraphFormat, bounds, singleTabWidth, pages, CharacterCategory.Ascii);
        }

        internal void DrawString(string s, CharacterFormat format, ParagraphFormat paragraphFormat, RectangleF bounds, float singleTabWidth, sprᯮ pages, CharacterCategory category)
        {
            // Null text or a zero-height box draws nothing, not even the background or highlight.
            if (s == null || bounds.Height == 0f)
                return;

            float correctedWidth = 0;
            lq texttDi = ((sprឌ)format).ᜀ() as lq;
            pages.ᜅ = texttDi.ᜊ();
            pages.ᜆ=texttDi.ᜉ();
            pages.ᜈ = texttDi.ᜂ();
            float firstCharWidthIfLineEmpty = pages.ᜀ;
            Font font=null;
            StringFormat stringFormat = null;
            Color textColor=Color.Black;
            __ndf9c5f253ebabc29df565b46 pdfFont = null;

            // One branch builds a Font and StringFormat and the other fills pdfFont. Every later
            // measure and draw call repeats the same byr() test to pick the matching object.
            if (!byr())
            {
                if (car)
                {
                    font = ᜁ(format, category);
                }
                else
                {
                    // Passes a copy to the ref parameter so any change the lookup makes cannot
                    // move the box the text is drawn in.
                    RectangleF fontBounds = bounds;
                    font = ᜁ(cao, format, ref fontBounds);
                }

                stringFormat = ᜁ(format);
                // Replaces the run's own string format with one built from the paragraph style's
                // character format when cao passes the ᜄ check.
                if (ᜄ(cao) && can != null && can.ParaStyle != null)
                {
                    stringFormat = ᜁ(can.ParaStyle.CharacterFormat);
                }
            }
            else
            {
                if (car)
                {
                    pdfFont = ᜀ(format, category);
                }
                else
                {
                    RectangleF fontBounds = bounds;
                    pdfFont = ᜂ(cao, format, ref fontBounds);
                }
            }

            textColor = ᜀ(format);
            float backgroundHeight = bounds.Height;
            float backgroundY = bounds.Y;
            if (paragraphFormat != null)
            {
                // Keeps the fill inside the paragraph borders. With Y=10, H=20, a top border of 1
                // and a bottom border of 2, the fill runs from Y=11 with height 17.
                backgroundHeight = bounds.Height - paragraphFormat.Borders.Bottom.LineWidth - paragraphFormat.Borders.Top.LineWidth;
                backgroundY = bounds.Y + paragraphFormat.Borders.Top.LineWidth;
            }

            if (!format.TextBackgroundColor.IsEmpty && format.ᜇ(9))
            {
                // This fill uses singleTabWidth as its width, while the highlight below uses
                // bounds.Width.
                ᜀ(format.TextBackgroundColor, new RectangleF(bounds.X, backgroundY, singleTabWidth, backgroundHeight));
            }

            if (format.HighlightColor != Color.Empty && format.ᜇ(20))
            {
                Color highlightColor = format.HighlightColor;
                // Color.Green is ARGB (0,128,0), so it is remapped to full-intensity (0,255,0).
                // Gold becomes (128,128,0).
                if (highlightColor == Color.Green)
                {
                    highlightColor = Color.FromArgb(255, 0, 255, 0);
                }
                if (highlightColor == Color.Gold)
                {
                    highlightColor = Color.FromArgb(255, 128, 128, 0);
                }
                if (highlightColor.Name == BookmarkStart.b("", 12))
                {
                    highlightColor = Color.FromArgb(255, 128, 128, 128);
                }
                ᜀ(highlightColor, new RectangleF(bounds.X, backgroundY, bounds.Width, backgroundHeight));
            }

            string[] texts = SplitStringByRanges(s, pages);
            bool isSpecialChar = false;
            int index = 0;
            // A null piece ends drawing. SplitStringByRanges leaves the slots after an early split
            // unset.
            while (index<texts.Length)
            {
                s = texts[index];
                if (s == null)
                    return;

                // True for every piece except the last.
                isSpecialChar = index != texts.Length - 1;
                // correctedWidth is the width the previous piece's draw returned, so each piece
                // starts where the last ended. On the first pass it is 0.
                bounds = new RectangleF(bounds.X + correctedWidth, bounds.Y, bounds.Width - correctedWidth, bounds.Height);

                // replace non printable character
                s = s.Replace("\u001e", BookmarkStart.b("", 12));
                s = s.Replace("\u00ad", BookmarkStart.b("", 12));
                // Control character U+0016 is drawn as a plain space.
                s = s.Replace("\u0016", " ");

                if (texttDi.ᜆ())
                {
                    s = s.ToUpper();
                }

                // Only while car is set, which is the first piece, the box width is re-measured to
                // the text's own width, using one of two measuring calls chosen by texttDi.ᜊ().
                if (car)
                {
                    if (texttDi.ᜊ())
                    {
                        if (byr())
                            bounds.Width = ᜀ(s, pdfFont, (StringFormat)null, true).Width;
                        else
                            bounds.Width = ᜀ(s, font, (StringFormat)null, true).Width;
                    }
                    else
                    {
                        if (byr())
                            bounds.Width = ᜀ(s, pdfFont, (StringFormat)null).Width;
                        else
                            bounds.Width = ᜁ(s, font, (StringFormat)null).Width;
                    }
                }

                if (format.Emboss)
                {
                    // Emboss draws a black copy 0.2 units down-right and engrave draws one 0.2
                    // units up-left. The main text is drawn afterwards on top, and its returned
                    // width replaces the shadow's.
                    RectangleF shadowBounds = new RectangleF(bounds.X + 0.2f, bounds.Y + 0.2f, bounds.Width, bounds.Height);
                    if (byr())
                        correctedWidth = ᜀ(s, pages, pdfFont, Color.Black, shadowBounds, stringFormat, isSpecialChar);
                    else
                        correctedWidth = ᜀ(s, pages, font, Color.Black, shadowBounds, stringFormat, isSpecialChar);
                }

                if (format.Engrave)
                {
                    RectangleF shadowBounds = new RectangleF(bounds.X - 0.2f, bounds.Y - 0.2f, bounds.Width, bounds.Height);
                    if (byr())
                        correctedWidth = ᜀ(s, pages, pdfFont, Color.Black, shadowBounds, stringFormat, isSpecialChar);
                    else
                        correctedWidth = ᜀ(s, pages, font, Color.Black, shadowBounds, stringFormat, isSpecialChar);
                }

                // When ᜆ(s) holds, an empty string is drawn in place of s, but correctedWidth
                // still comes from that call.
                if (ᜆ(s))
                {
                    if (byr())
                        correctedWidth = ᜀ("", pages, pdfFont, textColor, bounds, stringFormat, isSpecialChar);
                    else
                        correctedWidth = ᜀ("", pages, font, textColor, bounds, stringFormat, isSpecialChar);
                }
                else
                {
                    if (byr())
                        correctedWidth = ᜀ(s, pages, pdfFont, textColor, bounds, stringFormat, isSpecialChar);
                    else
                        correctedWidth = ᜀ(s, pages, font, textColor, bounds, stringFormat, isSpecialChar);
                }

                // car is a field, so clearing it here also affects later calls that read it.
                car = false;
                index++;
            }
        }
        /// <summary>
        /// Cuts s at the offsets returned by ᜂ() on each entry of pages.ᜉ, giving count+1 pieces.
        /// For "abcdef" with offsets 2 and 4 the result is "ab", "cd", "ef". A null list returns s
        /// alone, and an empty list returns a one-slot array.
        /// </summary>
        private string[] SplitStringByRanges(string s, sprᯮ pages)
        {
            if (pages.ᜉ == null)
            {
                return new string[] { s };
            }

            string[] texts = new string[pages.ᜉ.Count + 1];
            if (pages.ᜉ.Count <= 0)
            {
                texts[0] = s;
                return texts;
            }

            int start = 0;
            int count = pages.ᜉ.Count;
            for (int i = 0; i < count; i++)
            {
                cu range = pages.ᜉ[i];
                // An offset equal to the current start, or at or past the last character, takes
                // one character as its piece. The rest of the string goes into the next slot and
                // the method returns with later slots null. For "abcdef" with offset 5 the result
                // is "a", "bcdef".
                if (range.ᜂ() >= s.Length - 1 || range.ᜂ() == start)
                {
                    texts[i] = s.Substring(start, 1);
                    start++;
                    texts[i + 1] = s.Substring(start);
                    return texts;
                }

                texts[i] = s.Substring(start, range.ᜂ() - start);
                start = range.ᜂ();
                if (i == count - 1)
                {
                    texts[i + 1] = s.Substring(start);
                }
            }
            return texts;
        }
        /// <summary>
        /// Compares channels instead of using Color equality, because a named Color.White does not
        /// equal FromArgb(255,255,255,255).
        /// </summary>
        private bool IsOpaqueWhite(Color color)
        {
            return color.A == 255 && color.R == 255 && color.G == 255 && color.B == 255;
        }

        private void DrawParaMarkBg()
        {
        }

        /// <summary>
        /// Snaps X and Y+offsetY down onto a 0.75 grid, then grows width and height by the distance
        /// moved so the far edges stay put. Remainders of 0.02 or less are left alone. Example:
        /// X=10 has remainder 0.25 and snaps to 9.75, and width grows by 0.25.
        /// </summary>
        private RectangleF AlignToGrid(RectangleF bounds, float width, float offsetY)
        {
            float x = bounds.X;
            float y = bounds.Y + offsetY;

            if (x % 0.75 != 0d && Math.Round(x % 0.75, 2) > 0.02)
            {
                float alignedX = (float)(x - Math.Round(x % 0.75, 2));
                // A leftover remainder of 0.03 or more after the subtraction sends the value down
                // one further step of 0.75.
                if (alignedX % 0.75 < 0.03)
                    x = (float)Math.Round(x - Math.Round(x % 0.75, 2), 2);
                else
                    x = (float)Math.Round(x - Math.Round(x % 0.75, 2) - 0.75, 2);
            }

            if (y % 0.75 != 0d && Math.Round(y % 0.75, 2) > 0.02)
            {
                float alignedY = (float)(y - Math.Round(y % 0.75, 2));
                if (alignedY % 0.75 < 0.03)
                    y = (float)Math.Round(y - Math.Round(y % 0.75, 2), 2);
                else
                    y = (float)Math.Round(y - Math.Round(y % 0.75, 2) - 0.75, 2);
            }

            width += bounds.X - x;
            float height = bounds.Height + bounds.Y - y;
            return new RectangleF(x, y, width, height);
        }

        /// <summary>
        /// Returns the cell's layout width minus two pairs of values from the cell's ᜁ() object.
        /// Each pair is reduced by twice the table's cell spacing when that spacing is positive.
        /// With LayoutWidth 100, spacing 1 and pair values 3,3 and 4,4, the result is 100 - 4 - 6 =
        /// 90. The object must be a ParagraphBase whose paragraph sits directly in a TableCell.
        /// </summary>
        private float CaculateWidth(DocumentObject documentObject)
        {
            TableCell tableCell = (documentObject as ParagraphBase).OwnerParagraph.OwnerTextBody as TableCell;
            float num = 0f;
            if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
            {
                num = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
            }

            float num2 = tableCell.LayoutWidth;
            float num3 = ((sprᯍ)tableCell).ᜁ().ᜠ().ᜅ() + ((sprᯍ)tableCell).ᜁ().ᜡ().ᜅ() - num;
            float num4 = ((sprᯍ)tableCell).ᜁ().ᜠ().ᜇ() + ((sprᯍ)tableCell).ᜁ().ᜡ().ᜇ() - num;
            num2 = num2 - num3 - num4;
            return num2;
        }
    }
}
