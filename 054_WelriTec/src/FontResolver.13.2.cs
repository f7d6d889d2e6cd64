/*
 * Prepares images and draws formatted text runs for the layouter. ScaleImage caps a bitmap at 300
 * dpi and then shrinks it to a pixel budget taken from the target box, disposing each image it
 * replaces. The ToGrayscale, ToGrayscaleBasic and ToTranslucent helpers redraw an image through a
 * GDI+ ColorMatrix onto white. CreateColorMatrix builds a contrast and shift matrix, and
 * MultiplyMatrices can chain two such 5x5 matrices. DrawTextFormatted resolves a font, paints
 * background and highlight, then draws each split segment left to right, offsetting it by the
 * width the previous draw returned.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Fields.Shapes;


	internal partial class FontResolver : DocumentLayouter,IDisposable
	{
		/// <summary>
		/// Takes ownership of the passed image: whenever a replacement is made, the input is
		/// disposed and must not be used again. If neither step applies, the same instance comes
		/// back.
		/// </summary>
		internal System.Drawing.Image  ScaleImage(System.Drawing.Image image, float width, float height)
		{
			if(image is Bitmap && (image.HorizontalResolution>300 || image.VerticalResolution>300))
			{
				
				// Resamples to 300 dpi on each axis separately, e.g. 3000 px at 600 dpi becomes
				// 3000*(300/600) = 1500 px.
				var picWidth = (int)Math.Round(image.Width*(300/image.HorizontalResolution));
				var picHeight = (int)Math.Round(image.Height*(300/image.VerticalResolution));
				var oriImage = new Bitmap(picWidth,picHeight);
				oriImage.SetResolution(300, 300);
				var g = Graphics.FromImage(oriImage);
                try
                {
                    g.DrawImage(image, new RectangleF(0, 0, picWidth, picHeight));
                }
                finally
                {
                    if (g != null)
                        g.Dispose();
                }
                image.Dispose();
				image = oriImage;
			}
            // The pixel budget is 6.25 per unit of target size, e.g. width 80 allows 500 px.
            // Exceeding it on either axis redraws to exactly width*6.25 by height*6.25, so the
            // aspect ratio follows the target box rather than the source.
            if (width * 6.25 < image.Width || height * 6.25 < image.Height)
            {
                var picWidth = (int)Math.Round(width * 6.25);
                var picHeight = (int)Math.Round(height * 6.25);
                var newImg = new Bitmap(picWidth, picHeight);
                // Keeps the dpi from the first step (300 if it ran) so the smaller bitmap reports
                // a matching resolution.
                newImg.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                var g = Graphics.FromImage(newImg);

                try
                {
                    
                    g.DrawImage(image, new RectangleF(0, 0, picWidth, picHeight));
                }
                finally
                {
                    if (g != null)
                        g.Dispose();
                }
                image.Dispose();
                image = null;
                return newImg;
            }
            return image;
		}
		/// <summary>
		/// Produces a two-level black and white copy. The input is not disposed, so the caller owns
		/// both images.
		/// </summary>
		private System.Drawing.Image ToGrayscale(System.Drawing.Image image)
		{
			
			Bitmap bitmap = new Bitmap(image.Width, image.Height);
			Graphics graphic = Graphics.FromImage(bitmap);
			try
			{
				// Clearing to opaque white first makes transparent source areas come out white
				// after alpha blending.
				graphic.Clear(Color.White);

				graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
				
				// Each output channel becomes 0.299R + 0.587G + 0.114B, the common luminance
				// weights. The identity fourth and fifth rows keep alpha and add no offset.
				float[][] jaggedArray3 = {
										new float[] {0.299f, 0.299f, 0.299f, 0f, 0f}, 
										new float[] {0.587f, 0.587f, 0.587f, 0f, 0f}, 
										new float[] {0.114f, 0.114f, 0.114f, 0f, 0f}, 
										new float[] {0f, 0f, 0f, 1f, 0f}, 
										new float[] {0f, 0f, 0f, 0f, 1f}
									};
				float[][] array = jaggedArray3;
				ColorMatrix colorMatrix = new ColorMatrix(array);
				ImageAttributes imageAttributes = new ImageAttributes();
				imageAttributes.ClearColorMatrix();
				imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
				// With the 0.5 threshold, each channel above half intensity becomes full and the
				// rest become zero. For example, a luminance of 0.6 turns white and 0.4 turns
				// black.
				imageAttributes.SetThreshold(0.5f, ColorAdjustType.Bitmap);
				graphic.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, 
					GraphicsUnit.Pixel, imageAttributes);
				

				graphic.Dispose();
				imageAttributes.Dispose();
			}
			finally
			{
				if (graphic != null)
					graphic.Dispose();
			}
			return bitmap;

		}
		/// <summary>
		/// Same luminance matrix as ToGrayscale but without a threshold, so the result keeps
		/// continuous gray levels.
		/// </summary>
		private System.Drawing.Image  ToGrayscaleBasic(System.Drawing.Image image)
		{
			Bitmap bitmap = new Bitmap(image.Width, image.Height);
			Graphics graphic = Graphics.FromImage( bitmap);
			try
			{
				graphic.Clear(Color.White);

				graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;

				float[][] jaggedArray3 = {
											 new float[] {0.299f, 0.299f, 0.299f, 0f, 0f}, 
											 new float[] {0.587f, 0.587f, 0.587f, 0f, 0f}, 
											 new float[] {0.114f, 0.114f, 0.114f, 0f, 0f}, 
											 new float[] {0f, 0f, 0f, 1f, 0f}, 
											 new float[] {0f, 0f, 0f, 0f, 1f}
										 };
				float[][] array =jaggedArray3;
				ColorMatrix colorMatrix = new ColorMatrix(array);
				ImageAttributes imageAttributes = new ImageAttributes();
				imageAttributes.ClearColorMatrix();
				imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

				graphic.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, 
					GraphicsUnit.Pixel, imageAttributes);
				
				graphic.Dispose();
				imageAttributes.Dispose();
			}
			finally
			{
				if (graphic != null)
					graphic.Dispose();
			}
			return bitmap;
		}
		/// <summary>
		/// Halves alpha with an otherwise identity matrix and composites onto opaque white. The
		/// result is opaque and pale: opaque red 255,0,0 ends near 255,128,128.
		/// </summary>
		private System.Drawing.Image ToTranslucent(System.Drawing.Image image)
		{
			Bitmap bitmap = new Bitmap(image.Width, image.Height);
			Graphics graphic = Graphics.FromImage( bitmap);
			try
			{
				graphic.Clear(Color.White);

				graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;

				ColorMatrix colorMatrix =new ColorMatrix();
				colorMatrix.Matrix33 = 0.5f;

				ImageAttributes imageAttributes = new ImageAttributes();
				imageAttributes.ClearColorMatrix();
				imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

				graphic.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, 
					GraphicsUnit.Pixel, imageAttributes);

				graphic.Dispose();
				imageAttributes.Dispose();
			}
			finally
			{
				if (graphic != null)
					graphic.Dispose();
			}
			return bitmap;
		}
		/// <summary>
		/// Returns a scale-plus-translate matrix whose fifth row adds num2 to each of R, G and B.
		/// The output channel is num*c + num2.
		/// </summary>
		internal ColorMatrix CreateColorMatrix(float factor,float shift)
		{
			float num;
			// The two branches meet at factor 0.5, where both give num = 1. Below that, contrast
			// falls linearly, e.g. 0.25 gives 0.5. Above it, num grows with tan, e.g. 0.75 gives
			// tan(pi/4)*1.1 + 1 = 2.1.
			if(factor <= 0.99f)
			{
				if(factor < 0.5)
				{
					num = 2 * factor;
				}
				else
				{
					// Capped at 500 because tan grows without bound as factor approaches 1.
					// Factors above 0.99 take the cap directly.
					num = (float)(Math.Min(((float)(Math.Tan(System.Math.PI * (double)(factor - 0.5)) * 1.10000002384186) + 1),500));
				}
			}
			else
			{
				num = 500f;
			}
		
			// With shift 0.5 this becomes num*(c - 0.5) + 0.5, so contrast pivots on mid gray. For
			// example, num 2 maps 0.75 to 1 and 0.25 to 0.
			float num2 = ((num * (shift - 1)) + shift);
			float[][] jaggedArray3 = {
										new float[] {num, 0, 0, 0, 0}, 
										new float[] {0, num, 0, 0, 0}, 
										new float[] {0, 0, num, 0, 0}, 
										new float[] {0, 0, 0, 1, 0}, 
										new float[] {num2, num2, num2, 0, 1}
									};
			float[][] array = jaggedArray3;
		
			return new ColorMatrix(array);
		}		
		/// <summary>
		/// Computes result[i][j] = sum over k of second[i][k]*first[k][j], which is second times
		/// first. A color row vector passed through the result is therefore transformed by second
		/// and then by first. Both inputs need at least five rows of five entries.
		/// </summary>
		private float[][] MultiplyMatrices(float[][] first, float[][] second)
		{
			float[][] array = new float[5][];
			for (int i = 0; i < 5; i++)
			{
				array[i] = new float[5];
			}
			// Caches column j of first so the inner loop reads it contiguously for every row of
			// second.
			float[] column = new float[5];
			for (int j = 0; j < 5; j++)
			{
				for (int k = 0; k < 5; k++)
				{
					column[k] = first[k][j];
				}
				for (int i = 0; i < 5; i++)
				{
					float[] row = second[i];
					float num2 = 0f;
		
					for (int k = 0; k < 5; k++)
					{
						num2 += row[k] * column[k];
					}
					array[i][j] = num2;
				}
			}
			return array;
		}
		internal void DrawText(string text, WelriTec.Formatting.CharacterFormat charFormat, 
			WelriTec.Formatting.ParagraphFormat paraFormat, 
			RectangleF boundsF, float specialCharBounds, DrawState gStates)
		{
			// Forwards with the default CharCategory, for callers that do not categorise the run.
			DrawTextFormatted(text, charFormat, paraFormat, boundsF, specialCharBounds, gStates, default(CharCategory));
		}
        internal void DrawTextFormatted(string text, WelriTec.Formatting.CharacterFormat charFormat,
            WelriTec.Formatting.ParagraphFormat paraFormat,
            RectangleF boundsF, float specialCharBounds, DrawState gStates, CharCategory category)
        {
            int index = 9;
            // A null text or a zero-height box draws nothing, not even background or highlight.
            if (text == null)
            {
                return;
            }
            if (boundsF.Height == 0f)
            {
                return;
            }
            float width = 0f;
            CharacterMetrics metrics = ((FormatAdapter)charFormat).__n5feceb66ffc86f38d952786c() as CharacterMetrics;
            gStates.esr = metrics.nar();
            gStates.ess = metrics.nau();
            gStates.esu = metrics.nat();
            Font font = null;
            StringFormat format = null;
            Color foreColor = Color.Black;
            FontHandle fontHandle = null;
            // When eic() is true, everything is measured and drawn through a FontHandle with no
            // StringFormat; otherwise a System.Drawing Font and a StringFormat from emw are used.
            if (eic())
            {
                if (this.isRendering)
                {
                    fontHandle = this.ResolveFormatWithMode(charFormat, category);
                }
                else
                {
                    // A copy is passed by ref so the measuring call cannot alter boundsF, which is
                    // still needed for painting.
                    RectangleF rangeBounds = boundsF;
                    fontHandle = this.MeasureRangeWithFormat(CurrentRange, charFormat, ref rangeBounds);
                }
            }
            else
            {
                if (this.isRendering)
                {
                    font = this.ResolveCharacterFont(charFormat, category);
                }
                else
                {
                    RectangleF rangeBounds = boundsF;
                    font = this.ResolveFormatFont(CurrentRange, charFormat, ref rangeBounds);
                }
                format = emw(charFormat);
                // If emf accepts the current range and the paragraph has a style, that style's
                // character format supplies the StringFormat in place of the run's own.
                if (emf(CurrentRange) && this.CurrentParagraph != null && this.CurrentParagraph.ParaStyle != null)
                {
                    format = emw(this.CurrentParagraph.ParaStyle.CharacterFormat);
                }
            }
            foreColor = this.emn(charFormat);
            float backHeight = boundsF.Height;
            float backY = boundsF.Y;
            // Backgrounds stay inside the paragraph's top and bottom borders. For example, Y 10
            // and height 20 with a top border of 1 and a bottom border of 0.5 give Y 11 and height
            // 18.5.
            if (paraFormat != null)
            {
                backHeight = boundsF.Height - paraFormat.Borders.Bottom.LineWidth - paraFormat.Borders.Top.LineWidth;
                backY = boundsF.Y + paraFormat.Borders.Top.LineWidth;
            }
            if (!charFormat.TextBackgroundColor.IsEmpty && charFormat.ajqj(9))
            {
                // Text background spans specialCharBounds horizontally, while the highlight below
                // spans the full box width.
                this.emn(charFormat.TextBackgroundColor, new RectangleF(boundsF.X, backY, specialCharBounds, backHeight));
            }
            if (charFormat.HighlightColor != Color.Empty && charFormat.ajqj(20))
            {
                Color highlightColor = charFormat.HighlightColor;
                // Color.Green is 0,128,0, so it is brightened to pure 0,255,0. Gold is replaced by
                // 128,128,0.
                if (highlightColor == Color.Green)
                {
                    highlightColor = Color.FromArgb(0xff, 0x0, 0xff, 0x0);
                }
                if (highlightColor == Color.Gold)
                {
                    highlightColor = Color.FromArgb(0xff, 0x80, 0x80, 0x0);
                }
                if (highlightColor.Name == WelriTec.BookmarkStart.b("", index))
                {
                    highlightColor = Color.FromArgb(0xff, 0x80, 0x80, 0x80);
                }
                this.emn(highlightColor, new RectangleF(boundsF.X, backY, boundsF.Width, backHeight));
            }
            // Segments are drawn left to right. Width holds what the previous draw call returned,
            // and each new box starts that far to the right and is narrowed by the same amount.
            string[] strArray = this.SplitByRanges(text, gStates);
            for (int i = 0; i < strArray.Length; i++)
            {
                text = strArray[i];
                // A null segment ends the whole method, leaving any later segments undrawn.
                if (text == null)
                {
                    return;
                }
                bool notLast = i != (strArray.Length - 1);
                boundsF = new RectangleF(boundsF.X + width, boundsF.Y, boundsF.Width - width, boundsF.Height);
                // U+001E and the soft hyphen U+00AD are replaced with the string from
                // BookmarkStart.b, and U+0016 with a space, before measuring so the width matches
                // what is drawn.
                text = text.Replace('\u001E'.ToString(), WelriTec.BookmarkStart.b("", index)).Replace('\u00AD'.ToString(), WelriTec.BookmarkStart.b("", index)).Replace('\u0016', ' ');
                if (metrics.nas())
                {
                    text = text.ToUpper();
                }
                if (this.isRendering)
                {
                    // When metrics.nar() is true, measuring uses the overload with a trailing true
                    // argument, for both font kinds.
                    if (metrics.nar())
                    {
                        if (eic())
                        {
                            boundsF.Width = this.MeasureTextWithBreaks(text, fontHandle, null, true).Width;
                        }
                        else
                        {
                            boundsF.Width = this.MeasureText(text, font, null, true).Width;
                        }
                    }
                    else if (eic())
                    {
                        boundsF.Width = this.MeasureText(text, fontHandle, null).Width;
                    }
                    else
                    {
                        boundsF.Width = this.MeasureTextWithFont(text, font, null).Width;
                    }
                }
                // Emboss and engrave draw a black copy offset by 0.2 before the main draw, so the
                // colored text lands on top of it. The width taken from these copies is
                // overwritten by the main draw.
                if (charFormat.Emboss)
                {
                    RectangleF embossBounds = new RectangleF(boundsF.X + 0.2f, boundsF.Y + 0.2f, boundsF.Width, boundsF.Height);
                    if (eic())
                    {
                        width = this.DrawRunText(text, gStates, fontHandle, Color.Black, embossBounds, format, notLast);
                    }
                    else
                    {
                        width = this.emn(text, gStates, font, Color.Black, embossBounds, format, notLast);
                    }
                }
                if (charFormat.Engrave)
                {
                    RectangleF engraveBounds = new RectangleF(boundsF.X - 0.2f, boundsF.Y - 0.2f, boundsF.Width, boundsF.Height);
                    if (eic())
                    {
                        width = this.DrawRunText(text, gStates, fontHandle, Color.Black, engraveBounds, format, notLast);
                    }
                    else
                    {
                        width = this.emn(text, gStates, font, Color.Black, engraveBounds, format, notLast);
                    }
                }
                // Runs that IsEmptyBookmark accepts are drawn as an empty string, so only their
                // returned width advances later segments.
                string drawText = this.IsEmptyBookmark(text) ? "" : text;
                if (eic())
                {
                    width = this.DrawRunText(drawText, gStates, fontHandle, foreColor, boundsF, format, notLast);
                }
                else
                {
                    width = this.emn(drawText, gStates, font, foreColor, boundsF, format, notLast);
                }
                // Cleared after the first segment, so later segments keep the narrowed width
                // instead of being re-measured. The flag also stays false once the method returns.
                this.isRendering = false;
            }
		}
	}
