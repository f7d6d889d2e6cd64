/*
 * Turns hex-encoded picture text from the input into pictures in the document. InsertPicture is
 * the entry point. Depending on paragraphTarget, hasTabStops, web and the current paragraph's last
 * item, it either stores decoded bytes on web, keeps a picture in currentPicture, or appends it to
 * the paragraph. HexToBytes decodes the text and moves the Lexer back. CreateBitmapPicture either
 * loads the bytes as an encoded image or rebuilds raw pixel rows into a Bitmap, then ApplyLayout
 * copies size, scale, position, wrapping and crop from paragraphTarget. The needsReset flag
 * chooses how missing sizes are derived and is cleared once a picture is handled.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;

internal partial class DocumentConverter : System.IDisposable
{
    #region Методы

    #region NonPublic

        /// <summary>
        /// InsertPicture compares the lower-cased PendingText with this value. A match keeps the
        /// new picture in currentPicture instead of appending it, and it skips the step that
        /// replaces a preceding shape.
        /// </summary>
        private const string PictureKeyword = "unreadable-keyword";

        /// <summary>
        /// Each branch decodes str once through HexToBytes, directly or via CreateBitmapPicture, so
        /// the Lexer steps back once per call whichever branch runs.
        /// </summary>
        void InsertPicture(string str)
        {
            if (paragraphTarget.IsShapeData || hasTabStops)
            {
                // Pending import with tab stops stores the raw bytes on web under key 4111.
                // Otherwise the bytes are loaded into currentPicture without ApplyLayout.
                if (hasTabStops && isPendingImport)
                {
                    web.StoreBytes(4111, HexToBytes(str));
                }
                else
                {
                    // The new picture replaces any earlier currentPicture.
                    currentPicture = new DocPicture(document);
                    currentPicture.LoadImage(HexToBytes(str));
                }
            }
            else if (CurrentParagraph().LastItem != null && web != null
                && ((web.IsImage && !web.HasImageBytes) || hasDeferredAnchor)
                && CurrentParagraph().LastItem is ShapeGroup)
            {
                //Picture data;
                web.StoreBytes(4102, HexToBytes(str));
            }
            else
            {
                //picture data
                DocPicture bmp = CreateBitmapPicture(str);

                // The preceding item is a single ShapeObject still waiting for image bytes. The
                // new picture takes its place, unless PictureKeyword is pending.
                if (CurrentParagraph().LastItem != null && web != null
                    && ((web.IsImage && !web.HasImageBytes) || hasDeferredAnchor)
                    && CurrentParagraph().LastItem is ShapeObject
                    && !(CurrentParagraph().LastItem is ShapeGroup)
                    && PendingText.ToLower() != PictureKeyword)
                {
                    bmp.IsHeaderPicture = web.IsHeaderAutoShape;
                    // Drops that last item so only the picture remains in the paragraph.
                    CurrentParagraph().Items.RemoveAt(CurrentParagraph().Items.Count - 1);
                }

                // When conversion is completed or the keyword is pending, the picture is held for
                // later use instead of being added to the paragraph.
                if (isCompleted || PendingText.ToLower() == PictureKeyword)
                {
                    currentPicture = bmp;
                }
                else
                {
                    //Add Picture in document item
                    AppendItem(bmp);
                }
            }
            
            // Cleared on every path, including the web-storage branches that never reach
            // ApplyLayout.
            needsReset = false;
        } //void InsertPicture(string)


        /// <summary>
        /// Line breaks and "\par" are stripped first so only hex digit pairs remain. Each pair
        /// becomes one byte, for example "0A1F" gives 0x0A, 0x1F. An odd trailing character is
        /// ignored, and a non-hex pair makes int.Parse throw a FormatException.
        /// </summary>
        private byte[] HexToBytes(string str)
        {
            str = str.Replace("\x0D", string.Empty);
            str = str.Replace("\x0A", string.Empty);
            str = str.Replace(@"\par", string.Empty);

            // Integer division, so 7 remaining characters give 3 bytes.
            byte[] imageBytes = new byte[str.Length / 2];

            int i = 0;
            int j = 0;
            while (i < str.Length / 2)
            {
                string value = str.Substring(i * 2, 2);
                int k = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
                imageBytes[j++] = Convert.ToByte(k);
                ++i;
            }

            // Runs after every decode, so every caller moves the Lexer back exactly once per call.
            Lexer.GoBack(false);

            return imageBytes;
        } //byte[] HexToBytes(string)

        /// <summary>
        /// Convert BMP byte stream to Bitmap object
        /// </summary>
        private DocPicture CreateBitmapPicture(string str)
        {
            int nOffset;
            ColorPalette palette;            
            BitmapData bmData;
            IntPtr scan0;
            int nStride;
            System.Drawing.Rectangle rect;
            PixelFormat pixelFormat;

            DocPicture result = new DocPicture(document);
            byte[] bytes = HexToBytes(str);

            // Bytes that are not marked as a bitmap are handed to LoadImage as an encoded image.
            // Only the bitmap case builds pixels by hand.
            if (!paragraphTarget.IsBitmap)
            {
                result.LoadImage(bytes);
            }
            else
            {
                int nPalSize = paragraphTarget.ColorUsed;

                // A colour count of 1 with a known row width gets the bit depth from row bytes per
                // pixel instead. The integer division happens before the multiplication, so
                // WidthBytes 3000 and width 1000 give 3 * 8 = 24.
                if (paragraphTarget.WidthBytes > 0 && nPalSize == 1)
                {
                    nPalSize = paragraphTarget.WidthBytes / paragraphTarget.PictureImageWidth * 8;
                }

                pixelFormat = ToPixelFormat(nPalSize);

                using (Bitmap image = new Bitmap(paragraphTarget.PictureImageWidth, paragraphTarget.PictureImageHeight, pixelFormat))
                {
                    nOffset = 0;

                    // The pixel data starts after a 40-byte header. Formats other than the two
                    // handled here read pixels from offset 0.
                    if (pixelFormat == PixelFormat.Format24bppRgb)
                    {
                        nOffset = 40;
                    }
                    else if (pixelFormat == PixelFormat.Format8bppIndexed) //set palette
                    {
                        palette = image.Palette;

                        // Reads 256 palette entries of 4 bytes each, starting at offset 40. The
                        // bytes are taken in blue, green, red order and the fourth byte is
                        // skipped, so the pixels start at 40 + 256 * 4 = 1064.
                        for (int i = 0; i < 256; ++i)
                        {
                            byte number = bytes[40 + i * 4];
                            byte number1 = bytes[41 + i * 4];
                            byte number2 = bytes[42 + i * 4];
                            palette.Entries[i] = Color.FromArgb(number2, number1, number);
                        }
                        image.Palette = palette;
                        //skip header and palette
                        nOffset = 1064;
                    }

                    rect = new System.Drawing.Rectangle(0, 0, image.Width, image.Height);
                    bmData = image.LockBits(rect, ImageLockMode.ReadWrite, image.PixelFormat);
                    scan0 = bmData.Scan0;
                    // The locked bitmap's stride is also used as the row length in the source
                    // bytes. The source must therefore hold nOffset + stride * height bytes, or
                    // Array.Copy throws.
                    nStride = Math.Abs(bmData.Stride);
                                        
                    int bufferLengt = nStride * image.Height;
                    byte[] buffer = new byte[bufferLengt];

                    // Top-down data is copied in one block. Bottom-up data is copied row by row
                    // into reversed positions.
                    if (!paragraphTarget.IsBottomUp)
                    {
                        Array.Copy(bytes, nOffset, buffer, 0, bufferLengt);
                    }
                    else
                    {
                        int nRows = image.Height;
                        for (int row = 0; row < nRows; ++row)
                        {
                            // Source row r goes to destination row nRows - 1 - r. With 3 rows, row
                            // 0 lands at offset 2 * stride.
                            Array.Copy(bytes, row * nStride + nOffset, buffer, nStride * (nRows - row) - nStride, nStride);
                        }
                    }

                    System.Runtime.InteropServices.Marshal.Copy(buffer, 0, scan0, bufferLengt);
                    image.UnlockBits(bmData);
                    buffer = null;
                    // LoadImage runs before the using block disposes the Bitmap.
                    result.LoadImage((Image)image);
                }
            }

            ApplyLayout(result, paragraphTarget);
            bytes = null;
            return result;
        }

        private void ApplyLayout(IPicture bmp, ParagraphTarget meta)
        {
            // Missing sizes are derived from the image's pixel size. With needsReset set, they are
            // divided by 35.3; otherwise they are scaled by 72/96.
            if (needsReset)
            {
                if (meta.GetPictureWidth() == 0f)
                {
                    meta.SetPictureWidth(meta.PictureImageWidth / 35.3f);
                }
                if (meta.GetPictureHeight() == 0f)
                {
                    meta.SetPictureHeight(meta.PictureImageHeight / 35.3f);
                }
            }
            else
            {
                if (meta.GetPictureWidth() == 0f)
                {
                    // Integer arithmetic happens before the cast, so 101 pixels give 7272 / 96 =
                    // 75, not 75.75.
                    meta.SetPictureWidth((float)(meta.PictureImageWidth * 72 / 96));
                }
                if (meta.GetPictureHeight() == 0f)
                {
                    meta.SetPictureHeight((float)(meta.PictureImageHeight * 72 / 96));
                }
            }

            // Runs after the sizes are filled in, because ConvertUnits divides by the width and
            // height.
            if (needsReset)
            {
                meta = ConvertUnits(meta);
            }

            // Sizes and scales are copied only when positive, and positions only when non-zero, so
            // zero leaves the picture's own values in place.
            if (meta.GetPictureHeight() > 0f)
            {
                bmp.Height = meta.GetPictureHeight();
            }
            if (meta.GetPictureWidth() > 0f)
            {
                bmp.Width = meta.GetPictureWidth();
            }
            if (meta.GetPictureVScale() > 0f)
            {
                bmp.HeightScale = meta.GetPictureVScale();
            }
            if (meta.GetPictureHScale() > 0f)
            {
                bmp.WidthScale = meta.GetPictureHScale();
            }

            bmp.HorizontalOrigin = meta.PictureHPositionBase;
            bmp.VerticalOrigin = meta.PictureVPositionBase;
            bmp.HorizontalAlignment = meta.PictureHAlign;
            bmp.VerticalAlignment = meta.PictureVAlign;
            bmp.TextWrappingStyle = meta.PictureWrappingStyle;
            bmp.TextWrappingType = meta.PictureWrappingType;

            if (meta.PictureYPos != 0f)
            {
                bmp.VerticalPosition = meta.PictureYPos;
            }
            if (meta.PictureXPos != 0f)
            {
                bmp.HorizontalPosition = meta.PictureXPos;
            }

            // Under-text placement overrides the wrapping style set just above with Behind.
            bmp.IsUnderText = meta.PictureUnderText;
            if (bmp.IsUnderText)
            {
                bmp.TextWrappingStyle = TextWrappingStyle.Behind;
            }

            if (bmp is DocPicture)
            {
                (bmp as DocPicture).OrderIndex = meta.HashOrderIndex;
            }
            // The crop values are set through a DocPicture cast, unlike the IPicture properties
            // above.
            if (meta.PictureCropFromBottom != 0f)
            {
                (bmp as DocPicture).CropFromBottom = meta.PictureCropFromBottom;
            }
            if (meta.PictureCropFromLeft != 0f)
            {
                (bmp as DocPicture).CropFromLeft = meta.PictureCropFromLeft;
            }
            if (meta.PictureCropFromRight != 0f)
            {
                (bmp as DocPicture).CropFromRight = meta.PictureCropFromRight;
            }
            if (meta.PictureCropFromTop != 0f)
            {
                (bmp as DocPicture).CropFromTop = meta.PictureCropFromTop;
            }

            // Reset here as well as in InsertPicture, so the flag affects only one picture.
            needsReset = false;
        }

        private ParagraphTarget ConvertUnits(ParagraphTarget meta)
        {           
            // 72 * 12700 = 914400, so si / twip equals the effective width computed below.
            int twip = 12700;

            float width = ((meta.GetPictureWidth() * meta.GetPictureHScale()) / 100f);
            float height = (meta.GetPictureHeight() * meta.GetPictureVScale()) / 100f;
            float si = (914400f * width) / 72f;
            // Worked example: width 200 and HScale 50 give an effective width of 100 and si =
            // 1,270,000. Dividing by 12700 gives 100, and 100 * 100 / 200 sets HScale to 50.
            meta.SetPictureHScale((si / ((float)twip)) * 100f / meta.GetPictureWidth());
            float su = (914400f * height) / 72f;
            meta.SetPictureVScale((su / ((float)twip)) * 100f / meta.GetPictureHeight());
            return meta;
        }

        #endregion
    #endregion
}
