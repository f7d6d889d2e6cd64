    /*
     * Paints page-level decorations onto Canvas: page and section borders, picture watermarks and
     * check-box form fields, and it also works out a font size for text watermarks. The border
     * methods read the four side settings of a PageSetup, place lines either around the header,
     * body and footer or at fixed distances from the page edges, and pass each side whose type is
     * not None to DrawBorderLine. DrawPictureWatermark may first compute and store an automatic
     * scale. It then centres the scaled picture in the given bounds and, when wash-out is on,
     * draws a lightened copy made by CreateWashedOutBitmap.
     */
    using System.Drawing;
    using WelriTec;
    using WelriTec.Documents;
    using WelriTec.Formatting;
    using WelriTec.Fields;
    
    internal partial class DocumentPainter : DocumentLayouter, System.IDisposable
    {


        #region Header Footer Border
        /// <summary>
        /// Draws the page border for one page, using the header and footer rectangles to place it
        /// when the border is measured from the text.
        /// </summary>
        internal void DrawPageBorders(PageSetup ps, RectangleF headerBounds, RectangleF footerBounds) 
        {
            // Each side's Space is a distance from that side's reference line: the text area in
            // the Text case, or the page edge in the PageEdge case.
            float x = ps.Borders.Left.Space;  
            float r = ps.Borders.Right.Space; 
            float h = ps.Borders.Top.Space;
            float b = ps.Borders.Bottom.Space; 
  
            // Any PageBorderOffsetFrom value other than Text or PageEdge falls through the switch,
            // and nothing is drawn.
            PageBorderOffsetFrom comparison = ps.PageBorderOffsetFrom; 
            switch (comparison)
            {
                case PageBorderOffsetFrom.Text:
                    {
                        // When the header ends above the top margin, the body starts at the top
                        // margin. Otherwise it starts below the header.
                        float bodyTop = headerBounds.Bottom < ps.Margins.Top ? ps.Margins.Top : headerBounds.Bottom;
                        // The frame reaches x to the left of the header's left edge and r past the
                        // right end of the client width, which is also measured from the header's
                        // X.
                        float left = headerBounds.X - x;
                        float right = ps.ClientWidth + headerBounds.X + r;
                        // With the header included, the top line sits h above the header.
                        // Otherwise it sits h below the point where the body starts.
                        float top = ps.PageBorderIncludeHeader ? headerBounds.Y - h : bodyTop + h;
                        // The footer is treated the same way: the line goes b below the footer
                        // when it is included, or b above the footer's top when it is not.
                        float bottom = ps.PageBorderIncludeFooter ? footerBounds.Bottom + b : footerBounds.Y - b;
                        // A side is drawn only when its BorderType is not None, so one page can
                        // show any mix of the four lines.
                        if (ps.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
                            DrawBorderLine(ps.Borders.Left, new PointF(left, top), new PointF(left, bottom));
                        if (ps.Borders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
                            DrawBorderLine(ps.Borders.Right, new PointF(right, top), new PointF(right, bottom));
                        if (ps.Borders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
                            DrawBorderLine(ps.Borders.Top, new PointF(left, top), new PointF(right, top));
                        if (ps.Borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
                            DrawBorderLine(ps.Borders.Bottom, new PointF(left, bottom), new PointF(right, bottom));
                    }
                    break;
                case PageBorderOffsetFrom.PageEdge:
                    {
                        // Here the spaces are insets from the page edges. For example, a 612-wide
                        // page with r = 24 puts the right line at x = 588.
                        float right = ps.PageSize.Width - r;
                        float bottom = ps.PageSize.Height - b;
                        if (ps.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
                            DrawBorderLine(ps.Borders.Left, new PointF(x, h), new PointF(x, bottom));
                        if (ps.Borders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
                            DrawBorderLine(ps.Borders.Right, new PointF(right, h), new PointF(right, bottom));
                        if (ps.Borders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
                            DrawBorderLine(ps.Borders.Top, new PointF(x, h), new PointF(right, h));
                        if (ps.Borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
                            DrawBorderLine(ps.Borders.Bottom, new PointF(x, bottom), new PointF(right, bottom));
                    }
                    break;
            }
        }
        #endregion

        #region Page Border

        internal void DrawSectionBorders(Section section, RectangleF footerBounds)
        {            
            float x=0, r = 0, y = 0, b = 0;           
            // Only PageEdge placement is handled. With any other offset setting, this method draws
            // nothing.
            switch (section.PageSetup.PageBorderOffsetFrom)
            {
                case PageBorderOffsetFrom.PageEdge:
                    x = section.PageSetup.Borders.Left.Space;
                    r = section.PageSetup.Borders.Right.Space;
                    y = section.PageSetup.Borders.Top.Space;
                    b = section.PageSetup.Borders.Bottom.Space;

                    if (section.PageSetup.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
                        DrawBorderLine(section.PageSetup.Borders.Left, new PointF(x, y), new PointF(x, section.PageSetup.PageSize.Height- b));

                    if (section.PageSetup.Borders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
                        DrawBorderLine(section.PageSetup.Borders.Right, new PointF(section.PageSetup.PageSize.Width - r, y), new PointF(section.PageSetup.PageSize.Width - r, section.PageSetup.PageSize.Height -b));

                    if (section.PageSetup.Borders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
                        DrawBorderLine(section.PageSetup.Borders.Top, new PointF(x, y), new PointF(section.PageSetup.PageSize.Width - r, y));
                                        
                    if (section.PageSetup.Borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
                        DrawBorderLine(section.PageSetup.Borders.Bottom, new PointF(x, section.PageSetup.PageSize.Height- b), new PointF(section.PageSetup.PageSize.Width - r, section.PageSetup.PageSize.Height - b));
                    break;
            }
        }


        #endregion

        #region Watermark

        /// <summary>
        /// Returns the largest font size, counting up from 5 in steps of 0.5, at which the
        /// watermark text still measures no wider than a fraction of the shape width.
        /// </summary>
        private float MeasureTextWatermarkSize(TextWatermark textMark)
        {
            float fontSize = 5;
            float fontPixel = 0;
            float prevFontPixel = 0;
            float fontSized = 5;

            // The target width is one twentieth of the shape width. For example, a shape 2000
            // pixels wide gives a target of 100 pixels.
            fontPixel = textMark.ShapeWidthInPixels / 20f; 

            // A 1×1 bitmap is created only so that a Graphics object is available for
            // MeasureString. Nothing is drawn on it.
            using (Bitmap tempBitmap = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(tempBitmap))
                {
                    // The loop keeps going while the last measured width fits. It stops on the
                    // first size whose width is greater than the target.
                    while (prevFontPixel <= fontPixel)
                    {
                        //Measures the string according to the new font size
                        using (Font font = new Font(textMark.FontName, fontSized))
                        {
                            SizeF size = g.MeasureString(textMark.Text, font);
                            // The measured width is cut down to a whole number before it is
                            // compared with the target.
                            prevFontPixel = (int)size.Width;
                        }
                        // fontSize holds the last size that fitted. If even size 5 is too wide,
                        // the method still returns 5.
                        if (prevFontPixel <= fontPixel)
                        {
                            fontSize = fontSized;
                            fontSized += 0.5f;
                        }
                    }
                }
            }
            return fontSize;
        }

        /// <summary>
        /// Designs the picture watermark with specified rectangle
        /// </summary>

        private void DrawPictureWatermark(PictureWatermark pictureMark, RectangleF bounds)
        {
            // scale is a percentage, and it is written to WidthScale and HeightScale only when
            // ScalingAuto is set.
            float scale=0f;
            Bitmap bitmap = null;
            PictureWatermark pictureWatermark = pictureMark;
            if (pictureWatermark.ScalingAuto)
            {
                // A picture taller than it is wide is fitted to the client height of the last
                // section; any other picture is fitted to the client width. For example, a client
                // height of 648 and a picture height of 324 give a scale of 200.
                if (pictureWatermark.WordPicture.Width < pictureWatermark.WordPicture.Height)
                {
                    float height = pictureWatermark.Document.LastSection.PageSetup.ClientHeight;
                    scale = height / pictureWatermark.WordPicture.Height * 100;
                }
                else
                {
                    float width = pictureWatermark.Document.LastSection.PageSetup.ClientWidth;
                    scale = width / ((pictureMark.Document.Watermark as PictureWatermark).WordPicture.Width) * 100;
                }
                (pictureMark.Document.Watermark as PictureWatermark).WordPicture.WidthScale = scale;
                (pictureMark.Document.Watermark as PictureWatermark).WordPicture.HeightScale = scale;
                // Clearing ScalingAuto means later calls skip this step and keep the stored
                // scales.
                pictureMark.ScalingAuto = false;
            }

            bitmap = new Bitmap(pictureMark.Picture);
            // These lines centre the scaled picture in bounds. For example, bounds of 500×700 at
            // (0,0) and a 200×100 picture at 150% give a 300×150 image at (100, 275).
            bounds.X += bounds.Width/2f - ((pictureMark.WordPicture.Width * (pictureMark.WordPicture.WidthScale / 100))/2);
            bounds.Y += bounds.Height/2f- ((pictureMark.WordPicture.Height * (pictureMark.WordPicture.HeightScale/100))/2);
            bounds.Height = pictureMark.WordPicture.Height * (pictureMark.WordPicture.HeightScale/100);
            bounds.Width = pictureMark.WordPicture.Width * (pictureMark.WordPicture.WidthScale/100);

            if (pictureMark.IsWashout)
            {
                // The using disposes the original copy once the washed-out copy exists, and bitmap
                // then refers to the new image.
                using (Bitmap source = bitmap)
                    bitmap = CreateWashedOutBitmap(source, .5f, bounds);
                Canvas.DrawImage(bitmap, bounds);
            }
            else
                Canvas.DrawImage(bitmap, bounds);
            // This disposes whichever bitmap was drawn, either the plain copy or the washed-out
            // one.
            bitmap.Dispose();

        }


        /// <summary>
        /// Creates a washed-out copy of the bitmap
        /// </summary>
        /// <param name="srcImg">original image</param>
        private Bitmap CreateWashedOutBitmap(Bitmap srcImg, float fadeValue, RectangleF bounds)
        {
            // In the matrix below, the diagonal scales red, green and blue by 0.85, alpha is kept,
            // and the last row adds about 0.85 to each colour channel. A black pixel becomes 0.85
            // grey, and any channel above about 0.18 clips to full intensity.
            float fade = 0.84999996f;
            float fade1 = 0.85f;
            //Create a image property object
            System.Drawing.Imaging.ColorMatrix clrMatrix = new System.Drawing.Imaging.ColorMatrix(
                 new float[][]
                 {
                     new float[]{fade1,0,0,0,0},
                     new float[]{0,fade1,0,0,0},
                     new float[]{0,0,fade1,0,0},
                     new float[]{0,0,0,1,0},
                     new float[]{fade,fade,fade,0,1} 
                 });

            System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes();
            //Use property object to wash out the bitmap
            imgAttributes.SetColorMatrix(clrMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
            //New image
            Bitmap resultImg = new Bitmap(srcImg.Width, srcImg.Height);

            using (Graphics g = Graphics.FromImage(resultImg))
            {
                //draws image with our property object
                g.DrawImage(srcImg, new Rectangle(0, 0, srcImg.Width + 1, srcImg.Height + 1), 0, 0, srcImg.Width + 1, srcImg.Height + 1, GraphicsUnit.Pixel, imgAttributes);
            }
            imgAttributes.Dispose();
            return resultImg;
        }
        #endregion
              
        #region CheckBox
        /// <summary>
        /// Draws a check-box form field as a thin square within the layout block, with an X across
        /// it when the box is checked.
        /// </summary>
        internal void DrawCheckBox(CheckBoxFormField checkBox, LayoutBlock tbx)
        {
            // The pen uses the field's resolved text colour, so the box matches the colour of the
            // surrounding characters.
            Pen textPen =new Pen (ResolveForeColor (checkBox.CharacterFormat)); 
        
            // draw border
            textPen.Width = 0.6f;
            // The square is inset by the pen width on every side. For example, 10×10 bounds at
            // (0,0) become an 8.8×8.8 square at (0.6, 0.6).
            RectangleF tbxBounds = new RectangleF(tbx.Bounds().X + textPen.Width, tbx.Bounds().Y + textPen.Width, tbx.Bounds().Width - 2 * textPen.Width, tbx.Bounds().Height - 2 * textPen.Width);
            Canvas.DrawRectangle(textPen, tbxBounds.X, tbxBounds.Y, tbxBounds.Width, tbxBounds.Height);

            // draw check
            if (checkBox.Checked)
            {
               
                // The check mark is drawn as two diagonals between opposite corners of the inset
                // square.
                PointF p1, p2;
                p1 = new PointF(tbxBounds.X, tbxBounds.Y);
                p2 = new PointF(tbxBounds.Right, tbxBounds.Bottom);
                Canvas.DrawLine(textPen, p1, p2);

                p1 = new PointF(tbxBounds.Right, tbxBounds.Top);
                p2 = new PointF(tbxBounds.Left, tbxBounds.Bottom);
                Canvas.DrawLine(textPen, p1, p2);
            }
            textPen.Dispose();
        }
        #endregion
    }
