/*
 * Measures text and pictures for layout and draws check-box form fields and a lightened copy of a
 * bitmap. Text measurement goes through font.ᜃ; when t.ᜀ reports that the measured height matches
 * font.ᜑ() within 0.005, the height is replaced by a value from a per-font cache that is filled on
 * first use. The wrapping overloads then apply small caps, horizontal scale and character spacing,
 * in that order. Picture sizing combines percentage scales, page-relative percentages and a cap of
 * 1584. Check boxes are drawn through either ᜐ() or ᜍ(), chosen by bya().
 */
using System;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec.Interface;
using System.Drawing.Text;

    internal partial class spr᪺ : RendererBase, IDisposable
    {
        /// <summary>
        /// Returns a new bitmap of the same size whose colours are pulled toward light grey or
        /// white, leaving alpha as it is.
        /// </summary>
        private Bitmap ᜀ(Bitmap source, float value, RectangleF bounds)
        {
			// In a GDI+ ColorMatrix the fifth row adds a constant to each channel on a 0..1 scale.
			// So black becomes 0.85, and mid-grey 0.5 becomes 0.5*0.85+0.85 = 1.275, which clamps
			// to white.
			float washOffset = 0.84999996f;
			float colorScale = 0.85f;

			float[][] matrixRows = new float[][] {
				new float[] { colorScale, 0, 0, 0, 0 },
				new float[] { 0, colorScale, 0, 0, 0 },
				new float[] { 0, 0, colorScale, 0, 0 },
				new float[] { 0, 0, 0, 1, 0 },
				new float[] { washOffset, washOffset, washOffset, 0, 1 }
			};

			ColorMatrix colorMatrix = new ColorMatrix(matrixRows);
			// The matrix is set for ColorAdjustType.Bitmap only, so it applies when DrawImage
			// draws this bitmap.
			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

			Bitmap result = new Bitmap(source.Width, source.Height);
			using (Graphics graphics = Graphics.FromImage(result))
				graphics.DrawImage(source, new Rectangle(0, 0, source.Width + 1, source.Height + 1),
					0, 0, source.Width + 1, source.Height + 1, GraphicsUnit.Pixel, attributes);

			return result;
        }

        /// <summary>
        /// Draws the check box as a 0.6-wide outline in the character format's colour, with an X
        /// across it when Checked.
        /// </summary>
        internal void ᜀ(CheckBoxFormField checkBox, spr᪁ layoutItem)
        {
            Pen hairPen = new Pen(this.ᜀ(checkBox.CharacterFormat));
            hairPen.Width = 0.6f;
            // Insets the layout box by the pen width on every side. For a box at X=10 with width
            // 12, the outline spans X=10.6 with width 10.8.
            RectangleF hairRect = new RectangleF(layoutItem.dpe().X + hairPen.Width, layoutItem.dpe().Y + hairPen.Width,
                layoutItem.dpe().Width - 2 * hairPen.Width, layoutItem.dpe().Height - 2 * hairPen.Width);
			// Both branches draw the same outline and diagonals. One draws the frame with
			// ᜐ().DrawRectangle and the diagonals through ᜍ(); the other draws the four edges
			// through ᜍ() and the diagonals with ᜐ().DrawLine.
			if (!this.bya())
			{
				this.ᜐ().DrawRectangle(hairPen, hairRect.X, hairRect.Y, hairRect.Width, hairRect.Height);
				if (checkBox.Checked)
				{
					PointF cFrom = new PointF(hairRect.X, hairRect.Y);
					PointF cTo = new PointF(hairRect.Right, hairRect.Bottom);
					this.ᜍ().ᜀ(hairPen, cFrom, cTo);

					cFrom = new PointF(hairRect.Right, hairRect.Top);
					cTo = new PointF(hairRect.Left, hairRect.Bottom);
					this.ᜍ().ᜀ(hairPen, cFrom, cTo);
				}
			}
			else
			{
				// The edges are drawn clockwise from the top-left corner, so each segment starts
				// where the previous one ended.
				PointF cFrom = new PointF(hairRect.X, hairRect.Y);

				PointF cTo = new PointF(hairRect.Right, hairRect.Y);
				this.ᜍ().ᜀ(hairPen, cFrom, cTo);

				cFrom = new PointF(hairRect.Right, hairRect.Y);
				cTo = new PointF(hairRect.Right, hairRect.Bottom);
				this.ᜍ().ᜀ(hairPen, cFrom, cTo);

				cFrom = new PointF(hairRect.Right, hairRect.Bottom);
				cTo = new PointF(hairRect.X, hairRect.Bottom);
				this.ᜍ().ᜀ(hairPen, cFrom, cTo);

				cFrom = new PointF(hairRect.X, hairRect.Bottom);
				cTo = new PointF(hairRect.X, hairRect.Y);
				this.ᜍ().ᜀ(hairPen, cFrom, cTo);
				if (checkBox.Checked)
				{
					PointF lineFrom = new PointF(hairRect.X, hairRect.Y);
					PointF lineTo = new PointF(hairRect.Right, hairRect.Bottom);
					this.ᜐ().DrawLine(hairPen, lineFrom, lineTo);
					lineFrom = new PointF(hairRect.Right, hairRect.Top);
					lineTo = new PointF(hairRect.Left, hairRect.Bottom);
					this.ᜐ().DrawLine(hairPen, lineFrom, lineTo);
				}
			}
        }

        /// <summary>
        /// Computes a picture's display size: percentage scale first, then any page-relative width
        /// or height percentage, then a cap of 1584 on each side.
        /// </summary>
        internal SizeF ᜀ(DocPicture picture)
        {
            float imageWidth = picture.Size.Width * picture.WidthScale / 100;
            float imageHeight = picture.Size.Height * picture.HeightScale / 100;
            // When the aspect ratio is locked but the two scales differ and either side exceeds
            // 1584, both sides use the smaller scale. For example, 1000x500 at 200%/100% gives
            // 2000x500, which exceeds the cap, so the size falls back to 1000x500 at 100%.
            if (picture.LockAspectRatio && picture.WidthScale != picture.HeightScale)
            {
                if (imageWidth > 1584f || imageHeight > 1584f)
                {
                    float splitScale = Math.Min(picture.WidthScale, picture.HeightScale);
                    imageWidth = picture.Size.Width * splitScale / 100;
                    imageHeight = picture.Size.Height * splitScale / 100;
                }
            }
            // Percentages are measured against the section's client area (Margin) or full page
            // size (Page). Any other origin, or a picture with no owning section, leaves the
            // scaled size in place.
            if (picture.WidthPercent > 0 || picture.HeightPercent > 0)
            {
                Section section = picture.GetOwnerSection();
                if (section != null)
                {
                    float pageWidth = section.PageSetup.PageSize.Width;
                    float pageHeight = section.PageSetup.PageSize.Height;
                    float clientWidth = section.PageSetup.ClientWidth;
                    float clientHeight = section.PageSetup.ClientHeight;
                    if (picture.WidthPercent > 0)
                    {
                        float percentWidth = 0;
                        switch (picture.RelationWidth)
                        {
                            case HorizontalOrigin.Margin:
                                percentWidth = clientWidth * picture.WidthPercent / 100;
                                break;
                            case HorizontalOrigin.Page:
                                percentWidth = pageWidth * picture.WidthPercent / 100;
                                break;
                        }
                        if (percentWidth != 0)
                        {
                            imageWidth = percentWidth;
                        }
                    }
                    if (picture.HeightPercent > 0)
                    {
                        float percentHeight = 0;
                        switch (picture.RelationHeight)
                        {
                            case VerticalOrigin.Margin:
                                percentHeight = clientHeight * picture.HeightPercent / 100;
                                break;
                            case VerticalOrigin.Page:
                                percentHeight = pageHeight * picture.HeightPercent / 100;
                                break;
                        }
                        if (percentHeight != 0)
                        {
                            imageHeight = percentHeight;
                        }
                    }
                }
            }
            // Each side is clamped on its own, so a clamped picture can lose its aspect ratio.
            if (imageWidth > 1584f)
                imageWidth = 1584f;
            if (imageHeight > 1584f)
                imageHeight = 1584f;
            return new SizeF(imageWidth, imageHeight);
        }

        /// <summary>
        /// True only when the object directly follows a FieldMark that in turn follows a
        /// DocOleObject.
        /// </summary>
        private bool ᜀ(IDocumentObject documentObject)
        {
            if (documentObject.PreviousSibling != null && documentObject.PreviousSibling is FieldMark)
            {
                if (documentObject.PreviousSibling.PreviousSibling != null
                    && documentObject.PreviousSibling.PreviousSibling is DocOleObject)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the cached value for the font, calling ᜆ to create the entry when it is missing,
        /// so ContainsKey must come before the indexer.
        /// </summary>
        private double ᜃ(__ndf9c5f253ebabc29df565b46 font)
        {
			if (!this.ᜄ().ContainsKey(font)) this.ᜆ(font);
			return this.ᜄ()[font].ᜂ();
        }

        /// <summary>
        /// Measures text after passing it through ᜁ and replacing char 30 and the soft hyphen
        /// (0xAD) with BookmarkStart.b("", 17). Null or empty text gives SizeF.Empty.
        /// </summary>
        internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format)
        {
            if (text == null || text.Length == 0)
            {
                return SizeF.Empty;
            }
            string mStr = this.ᜁ(text);
			char splitChar1 = (char)30;
			char splitChar2 = (char)0xAD;
            mStr = mStr.Replace(splitChar1.ToString(), BookmarkStart.b("", 17));
            mStr = mStr.Replace(splitChar2.ToString(), BookmarkStart.b("", 17));
            SizeF ret = font.ᜃ(mStr);
            // When t.ᜀ returns 0, the height is replaced with the cached per-font value from ᜃ.
            if (t.ᜀ((double)ret.Height, (double)font.ᜑ(), 0.005) == 0)
            {
                ret.Height = (float)this.ᜃ(font);
            }
            return ret;
        }

        /// <summary>
        /// Only char 30 is replaced in this overload. The text does not pass through ᜁ, and the
        /// soft hyphen is left as it is.
        /// </summary>
        internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, bool smallCaps)
        {
            if (text == null || text.Length == 0)
            {
                return SizeF.Empty;
            }
            SizeF result = default(SizeF);
			char splitChar1 = (char)30;
            if (text.Contains(splitChar1.ToString()))
            {
                text = text.Replace(splitChar1.ToString(), BookmarkStart.b("", 12));
            }
            if (!smallCaps)
            {
                result = font.ᜃ(text);
                if (t.ᜀ((double)result.Height, (double)font.ᜑ(), 0.005) == 0)
                {
                    result.Height = (float)this.ᜃ(font);
                }
                return result;
            }
            char[] chars = text.ToCharArray();
            // The starting height comes from measuring BookmarkStart.b("", 12), so the result is
            // never shorter than that string even for short text.
            result = new SizeF(0f, this.ᜀ(BookmarkStart.b("", 12), font, format).Height);
            for (int i = 0; i < chars.Length; i++)
            {
                char ch = chars[i];
                string charText = ch.ToString();
                __ndf9c5f253ebabc29df565b46 charFont = font;
                // Lower-case letters, spaces and no-break spaces (160) are upper-cased and
                // measured with the font from ᜄ(font). For "Ab", the width is A in the original
                // font plus B in that font.
                if (char.IsLower(ch) || ch == ' ' || ch == (char)160)
                {
                    charText = charText.ToUpper();
                    charFont = this.ᜄ(font);
                }
                SizeF charSize = charFont.ᜃ(charText);
                if (t.ᜀ((double)charSize.Height, (double)charFont.ᜑ(), 0.005) == 0)
                {
                    charSize.Height = (float)this.ᜃ(charFont);
                }
                // Widths add up character by character, and the height is the tallest character
                // seen so far.
                float width = result.Width + charSize.Width;
                float height = charSize.Height > result.Height ? charSize.Height : result.Height;
                result = new SizeF(width, height);
            }
            return result;
        }

        /// <summary>
        /// Passes a spacing of 0, so only the horizontal scale is applied.
        /// </summary>
        internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, float scale)
        {
            return ᜀ(text, font, format, 0, scale);
        }

        internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, float spacing, float scale)
        {
            SizeF result = this.ᜀ(text, font, format);
            // Scale stretches only the width. A width of 40 at scale 0.5 becomes 20, while a scale
            // of zero, a negative scale or 1 leaves the size unchanged.
            if (scale != 1f && scale > 0)
            {
                result = new SizeF(result.Width * scale, result.Height);
            }
            // Spacing is added after scaling and depends on the character count. The count is
            // taken after measuring, so it includes any characters that were replaced.
            if (!string.IsNullOrEmpty(text) && spacing != 0)
            {
                result = this.ᜀ(result, text.Length, spacing);
            }
            return result;
        }

        /// <summary>
        /// Same as the spacing overload above, but measures with the small-caps path and applies no
        /// scale.
        /// </summary>
        internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, bool smallCaps, float spacing)
        {
            SizeF result = this.ᜀ(text, font, format, smallCaps);
            if (!string.IsNullOrEmpty(text) && spacing != 0)
            {
                result = this.ᜀ(result, text.Length, spacing);
            }
            return result;
        }

        /// <summary>
        /// Small-caps measurement, then width scale, then spacing, in the same order as the
        /// non-small-caps overload.
        /// </summary>
        internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, bool smallCaps, float spacing, float scale)
        {
            SizeF result = this.ᜀ(text, font, format, smallCaps);
            if (scale != 1f && scale > 0)
            {
                result = new SizeF(result.Width * scale, result.Height);
            }
            if (!string.IsNullOrEmpty(text) && spacing != 0)
            {
                result = this.ᜀ(result, text.Length, spacing);
            }
            return result;
        }

        /// <summary>
        /// Same lazy cache pattern as ᜃ, but for System.Drawing.Font through ᜆ() and ᜉ.
        /// </summary>
        private double ᜅ(Font font)
        {
			if (!this.ᜆ().ContainsKey(font)) this.ᜉ(font);
			return this.ᜆ()[font].ᜂ();
        }

		/// <summary>
		/// Returns SizeF.Empty for null or empty text before delegating to the ᜀ overload that
		/// takes a System.Drawing.Font.
		/// </summary>
		internal SizeF ᜁ(string text, Font font, StringFormat format)
		{
			if (text == null || text.Length == 0)
			{
				return SizeF.Empty;
			}
			return this.ᜀ(text, font, format);
		}
    }
