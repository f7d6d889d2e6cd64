/*
 * Measures and draws document content for a renderer. It sizes text, optionally in small caps,
 * with a horizontal scale or extra character spacing. It sizes pictures from their scale and
 * page-relative percentages, capped at 1584 per side, and draws check box form fields. The scaled
 * and spaced text overloads first get a base size from the three-argument or small-caps overload,
 * then adjust its width. When a measured height matches the font's own value, it is replaced by a
 * font metric that is cached lazily per font, one cache for each font type.
 */
using System;
using System.Linq;

using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Serialization;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Fields.Shapes;
using WelriTec.Interface;


internal partial class spr᪼ : RendererBase, System.IDisposable
{
#region Methods
    /// <summary>
    /// Returns a washed-out copy of the bitmap. Each colour channel becomes 0.85 * c + 0.85 and is
    /// clamped to 1, so black (0) turns to 0.85 and any channel at or above about 0.18 turns fully
    /// white. Alpha is left unchanged.
    /// </summary>
    private Bitmap ᜀ(Bitmap image, float opacity, RectangleF bounds)
    {
        float offset = 0.84999996f;
        float factor = 0.85f;
        float[][] matrixItems = new float[][] { new float[]{factor, 0f, 0f, 0f, 0f}, new float[]{0f, factor, 0f, 0f, 0f}, new float[]{0f, 0f, factor, 0f, 0f}, new float[]{0f, 0f, 0f, 1f, 0f}, new float[]{offset, offset, offset, 0f, 1f}};
        ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
        ImageAttributes attributes = new ImageAttributes();
        // ColorAdjustType.Bitmap limits the matrix to bitmap drawing done with these attributes.
        attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
        Bitmap result = new Bitmap(image.Width, image.Height);
        using (Graphics graphics = Graphics.FromImage(result))
        {
            graphics.DrawImage(image, new Rectangle(0, 0, image.Width + 1, image.Height + 1), 0, 0, image.Width + 1, image.Height + 1, GraphicsUnit.Pixel, attributes); 
        }
        return result;
    }

    /// <summary>
    /// Draws the check box inside its layout rectangle, inset by the pen width on every side.
    /// Example: X=10, Y=20, W=H=12 gives a box at 10.6, 20.6 with width and height 10.8.
    /// </summary>
    internal void ᜀ(CheckBoxFormField checkBox, spr᪃ layoutInfo)
    {
        Pen pen = new Pen(this.ᜀ(checkBox.CharacterFormat));
        pen.Width = 0.6f;
        float x = layoutInfo.dpv().X + pen.Width;
        float y = layoutInfo.dpv().Y + pen.Width;
        float width = layoutInfo.dpv().Width - 2 * pen.Width;
        RectangleF bounds = new RectangleF(x, y, width, layoutInfo.dpv().Height - 2 * pen.Width);
        // byr() picks the drawing route. When false, the rectangle and lines go straight to ᜐ().
        // Otherwise the outline is sent to ᜍ().ᜀ as four segments, clockwise from the top-left
        // corner.
        if (!this.byr())
        {
            this.ᜐ().DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            // A checked box is marked with both diagonals, forming an X.
            if (checkBox.Checked)
            {
                PointF start = new PointF(bounds.X, bounds.Y);
                PointF end = new PointF(bounds.Right, bounds.Bottom);
                this.ᜐ().DrawLine(pen, start, end);
                start = new PointF(bounds.Right, bounds.Top);
                end = new PointF(bounds.Left, bounds.Bottom);
                this.ᜐ().DrawLine(pen, start, end);
            }
        }
        else
        {
            PointF start = new PointF(bounds.X, bounds.Y);
            PointF end = new PointF(bounds.Right, bounds.Y);
            this.ᜍ().ᜀ(pen, start, end);
            start = new PointF(bounds.Right, bounds.Y);
            end = new PointF(bounds.Right, bounds.Bottom);
            this.ᜍ().ᜀ(pen, start, end);
            start = new PointF(bounds.Right, bounds.Bottom);
            end = new PointF(bounds.X, bounds.Bottom);
            this.ᜍ().ᜀ(pen, start, end);
            start = new PointF(bounds.X, bounds.Bottom);
            end = new PointF(bounds.X, bounds.Y);
            this.ᜍ().ᜀ(pen, start, end);
            if (checkBox.Checked)
            {
                start = new PointF(bounds.X, bounds.Y);
                end = new PointF(bounds.Right, bounds.Bottom);
                this.ᜍ().ᜀ(pen, start, end);
                start = new PointF(bounds.Right, bounds.Top);
                end = new PointF(bounds.Left, bounds.Bottom);
                this.ᜍ().ᜀ(pen, start, end);
            }
        }
    }

    /// <summary>
    /// Computes the displayed picture size: the scaled size first, then page-relative percentages,
    /// then a cap of 1584 on each side. Example: a 200x100 picture at 150% width and 100% height
    /// gives 300x100.
    /// </summary>
    internal SizeF ᜀ(DocPicture picture)
    {
        float width;
        float height;
        SizeF originalSize = picture.Size;
        width = originalSize.Width * picture.WidthScale / 100;
        SizeF originalSize2 = picture.Size;
        height = originalSize2.Height * picture.HeightScale / 100;
        // With a locked aspect ratio, unequal scales and an oversized result, both sides use the
        // smaller scale. Example: 2000x1000 at 100/80 becomes 1600x800, and the cap below then
        // trims it to 1584x800.
        if (picture.LockAspectRatio && picture.WidthScale != picture.HeightScale && (width > 1584f || height > 1584f))
        {
            float scale = System.Math.Min(picture.WidthScale, picture.HeightScale);
            width = picture.Size.Width * scale / 100;
            height = picture.Size.Height * scale / 100;
        }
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
                    float relativeWidth = 0;
                    // Only Margin and Page origins are handled. Any other origin leaves
                    // relativeWidth at 0, so the scaled width is kept.
                    switch (picture.RelationWidth)
                    {
                        case (HorizontalOrigin.Margin):
                        {
                            // Example: a client width of 468 at 50% gives 234.
                            relativeWidth = clientWidth * picture.WidthPercent / 100;
                            break;
                        }
                        case (HorizontalOrigin.Page):
                        {
                            relativeWidth = pageWidth * picture.WidthPercent / 100;
                            break;
                        }
                    }
                    if (relativeWidth != 0 && relativeWidth != width)
                    {
                        width = relativeWidth;
                    }
                }
                if (picture.HeightPercent > 0)
                {
                    float relativeHeight = 0;
                    switch (picture.RelationHeight)
                    {
                        case (VerticalOrigin.Margin):
                        {
                            relativeHeight = clientHeight * picture.HeightPercent / 100;
                            break;
                        }
                        case (VerticalOrigin.Page):
                        {
                            relativeHeight = pageHeight * picture.HeightPercent / 100;
                            break;
                        }
                    }
                    if (relativeHeight != 0 && relativeHeight != height)
                    {
                        height = relativeHeight;
                    }
                }
            }
        }
        // Each side is capped on its own, so capping one side does not preserve the aspect ratio.
        if (width > 1584f)
        {
            width = 1584f;
        }
        if (height > 1584f)
        {
            height = 1584f;
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// True only when the previous sibling is a FieldMark and the sibling before that is a
    /// DocOleObject.
    /// </summary>
    private bool ᜀ(WelriTec.Interface.IDocumentObject documentObject)
    {
        bool result = false;
        if (documentObject.PreviousSibling != null && documentObject.PreviousSibling is FieldMark)
        {
            if (documentObject.PreviousSibling.PreviousSibling != null && documentObject.PreviousSibling.PreviousSibling is DocOleObject)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Reads the font metric from the ᜄ() cache, first filling it through ᜆ(font) when the font is
    /// missing. The lookup right after relies on ᜆ adding that entry.
    /// </summary>
    private double ᜃ(__ndf9c5f253ebabc29df565b46 font)
    {
        if (!(this.ᜄ().ContainsKey(font)))
        {
            this.ᜆ(font);
        }
        FontMetrics metrics = this.ᜄ()[font];
        return metrics.ᜂ();
    }

    /// <summary>
    /// Null or empty text measures as SizeF.Empty. Otherwise the text passes through ᜁ, and U+001E
    /// and U+00AD characters are swapped for the BookmarkStart.b string before measuring.
    /// </summary>
    internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format)
    {
        SizeF size;
        if (text != null && text.Length != 0)
        {
            text = this.ᜁ(text);
            text = text.Replace('\u001E'.ToString(), BookmarkStart.b("", 9));
            text = text.Replace('\u00AD'.ToString(), BookmarkStart.b("", 9));
            size = font.ᜃ(text);
            // When t.ᜀ returns 0 comparing the measured height with font.ᜑ() at 0.005, the height
            // is taken from the cached metric instead.
            if (t.ᜀ((double)size.Height, (double)font.ᜑ(), 0.005) == 0)
            {
                size.Height = Convert.ToSingle(this.ᜃ(font));
            }
        }
        else
        {
            size = SizeF.Empty;
        }
        return size;
    }

    /// <summary>
    /// Unlike the three-argument overload, only U+001E is replaced here and ᜁ is not applied.
    /// </summary>
    internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, bool smallCaps)
    {
        SizeF size = default(SizeF);
        if (text == null || text.Length == 0)
        {
            return SizeF.Empty;
        }
        char separator = '\u001E';
        if (text.Contains(separator.ToString()))
        {
            text = text.Replace(separator.ToString(), BookmarkStart.b("", 0));
        }
        if (!smallCaps)
        {
            size = font.ᜃ(text);
            if (t.ᜀ((double)size.Height, (double)font.ᜑ(), 0.005) == 0)
            {
                size.Height = Convert.ToSingle(this.ᜃ(font));
            }
            return size;
        }
        // Small caps are measured one character at a time. Lowercase letters, spaces and no-break
        // spaces are uppercased and measured with the font from ᜄ(font). Widths add up, and the
        // height is the largest one found. Example: for "Ab" the width is w(A) + w(B) and the
        // height is max(start height, h(A), h(B)).
        char[] chars = text.ToCharArray();
        SizeF spaceSize = this.ᜀ(BookmarkStart.b("", 0), font, format);
        // The starting height comes from measuring the BookmarkStart.b string, so the result is
        // never shorter than that even when all characters are shorter.
        size = new SizeF(0, spaceSize.Height);
        for (int index = 0; index < chars.Length; index++)
        {
            char character = chars[index];
            string characterText = character.ToString();
            __ndf9c5f253ebabc29df565b46 characterFont = font;
            if (char.IsLower(character) || character == ' ' || character == '\u00A0')
            {
                // ToUpper uses the current culture.
                characterText = characterText.ToUpper();
                characterFont = this.ᜄ(font);
            }
            SizeF characterSize = characterFont.ᜃ(characterText);
            if (t.ᜀ((double)characterSize.Height, (double)characterFont.ᜑ(), 0.005) == 0)
            {
                characterSize.Height = Convert.ToSingle(this.ᜃ(characterFont));
            }
            float totalWidth = size.Width + characterSize.Width;
            float maxHeight = characterSize.Height > size.Height ? characterSize.Height : size.Height;
            size = new SizeF(totalWidth, maxHeight);
        }
        return size;
    }

    internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, float scale)
    {
        return ᜀ(text, font, format, 0, scale);
    }

    /// <summary>
    /// The scale only stretches the width, and only when it is positive and not 1. Example: width
    /// 40 at scale 0.5 becomes 20, with the height unchanged. Spacing is applied after scaling, so
    /// it is not scaled.
    /// </summary>
    internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, float spacing, float scale)
    {
        SizeF size = ᜀ(text, font, format);
        if (scale != 1 && scale > 0)
        {
            size = new SizeF(size.Width * scale, size.Height);
        }
        if (!(string.IsNullOrEmpty(text)) && spacing != 0)
        {
            // The character count is passed so that spacing can be applied per character.
            size = ᜀ(size, text.Length, spacing);
        }
        return size;
    }

    /// <summary>
    /// The small-caps counterpart of the spacing overload, with no scaling.
    /// </summary>
    internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, bool smallCaps, float spacing)
    {
        SizeF size = this.ᜀ(text, font, format, smallCaps);
        if (!(string.IsNullOrEmpty(text)) && spacing != 0)
        {
            size = this.ᜀ(size, text.Length, spacing);
        }
        return size;
    }

    /// <summary>
    /// Follows the same order as the five-argument overload (measure, scale width, then add
    /// spacing), but measures with the small-caps rules.
    /// </summary>
    internal SizeF ᜀ(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, bool smallCaps, float spacing, float scale)
    {
        SizeF size = this.ᜀ(text, font, format, smallCaps);
        if (scale != 1 && scale > 0)
        {
            size = new SizeF(size.Width * scale, size.Height);
        }
        if (!(string.IsNullOrEmpty(text)) && spacing != 0)
        {
            size = this.ᜀ(size, text.Length, spacing);
        }
        return size;
    }

    /// <summary>
    /// Works the same as the other cached metric lookup, but for System.Drawing.Font: it uses the
    /// ᜆ() cache and fills it through ᜉ(font).
    /// </summary>
    private double ᜅ(Font font)
    {
        if (!(this.ᜆ().ContainsKey(font)))
        {
            this.ᜉ(font);
        }
        FontMetrics metrics = this.ᜆ()[font];
        return metrics.ᜂ();
    }

    /// <summary>
    /// Null or empty text gives SizeF.Empty without measuring. Other text is measured by the
    /// System.Drawing.Font overload.
    /// </summary>
    internal SizeF ᜁ(string text, Font font, StringFormat format)
    {
        if ((text != null) && (text.Length != 0))
        {
            return this.ᜀ(text, font, format);
        }
        else
        {
            return SizeF.Empty;
        }
    }

#endregion

}
