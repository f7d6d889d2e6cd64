/*
 * Sizes pictures from their scale and page-relative percentages, measures strings, draws check-box
 * form fields and fades bitmaps toward white with a color matrix. String measuring is layered:
 * MeasureString7 measures a whole string, MeasureString6 can instead sum per-character sizes, and
 * the numbered wrappers apply horizontal scaling first and character spacing after. When a
 * measured height matches font.ᜑ() within 0.005, it is replaced by a value from a per-font cache.
 * That cache is filled on demand by GetRunDescent, and the lookup after the fill depends on that
 * method having added the font's entry.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Drawing.Imaging;
using WelriTec.Interface;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using System.Runtime.CompilerServices;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// Returns a new bitmap the same size as the original, with every pixel passed through a fixed
    /// color matrix; the gray and rc arguments are not read.
    /// </summary>
    private Bitmap ApplyColorMatrix(Bitmap original, float gray, RectangleF rc)
    {
        //create the color matrix
        float _aa = 0.84999996f;
        // GDI+ multiplies the row vector [r g b a 1] by this matrix, so each color channel c (0 to
        // 1) becomes 0.85c + 0.85, clamped to 1, while alpha is unchanged; black becomes 0.85, c =
        // 0.1 becomes 0.935, and any channel at or above about 0.18 saturates to white.
        float _bb = 0.85f;
        float[][] _matrixProperty = 
        {
          new float[] {_bb, 0,     0,     0, 0},
          new float[] {0,   _bb,   0,     0, 0},
          new float[] {0,   0,     _bb,   0, 0},
          new float[] {0,     0,     0,     1, 0},
          new float[] {_aa, _aa, _aa, 0, 1}
        };

        ColorMatrix colorMatrix = new ColorMatrix(_matrixProperty);
        ImageAttributes attributes = new ImageAttributes();
        attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

        Bitmap bmp = new Bitmap((int)(original.Width), (int)(original.Height));
        using (Graphics g = Graphics.FromImage(bmp))
        {
            // draw the original image on the new image using the color matrix

            g.DrawImage(original, new Rectangle(0, 0, (int)(original.Width + 1), (int)(original.Height + 1)), 0, 0, (int)(original.Width + 1), (int)(original.Height + 1), GraphicsUnit.Pixel, attributes);
        }

        return bmp;
    }

    /// <summary>
    /// Draws the box outline in the field's text color and, when Checked is true, two
    /// corner-to-corner diagonals forming an X.
    /// </summary>
    internal void DrawCheckBoxField(CheckBoxFormField field, LayoutBlock layoutInfo)
    {
        Pen pen = new Pen(ResolveTextColor(field.CharacterFormat));
        pen.Width = 0.6f;
        // Insets the box by the pen width on each side so the stroke stays inside the layout
        // bounds; a 10 x 10 block at (0,0) gives (0.6, 0.6, 8.8, 8.8).
        RectangleF bounds = new RectangleF(
            layoutInfo.Bounds().X + pen.Width,
            layoutInfo.Bounds().Y + pen.Width,
            layoutInfo.Bounds().Width - 2f * pen.Width,
            layoutInfo.Bounds().Height - 2f * pen.Width);

        // The two branches draw the same shape, but on different targets: ᜐ() gets a rectangle
        // call plus lines, while ᜍ().ᜀ gets four separate edge segments running clockwise from the
        // top-left corner.
        if (!byx())
        {
            this.ᜐ().DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            if (true == field.Checked)
            {
                PointF startPoint1 = new PointF(bounds.X, bounds.Y);
                PointF endPoint1 = new PointF(bounds.Right, bounds.Bottom);
                this.ᜐ().DrawLine(pen, startPoint1, endPoint1);
                startPoint1 = new PointF(bounds.Right, bounds.Top);
                endPoint1 = new PointF(bounds.Left, bounds.Bottom);
                this.ᜐ().DrawLine(pen, startPoint1, endPoint1);
            }
        }
        else
        {
            PointF startPoint = new PointF(bounds.X, bounds.Y);
            PointF endPoint = new PointF(bounds.Right, bounds.Y);
            this.ᜍ().ᜀ(pen, startPoint, endPoint);
            startPoint = new PointF(bounds.Right, bounds.Y);
            endPoint = new PointF(bounds.Right, bounds.Bottom);
            this.ᜍ().ᜀ(pen, startPoint, endPoint);
            startPoint = new PointF(bounds.Right, bounds.Bottom);
            endPoint = new PointF(bounds.X, bounds.Bottom);
            this.ᜍ().ᜀ(pen, startPoint, endPoint);
            startPoint = new PointF(bounds.X, bounds.Bottom);
            endPoint = new PointF(bounds.X, bounds.Y);
            this.ᜍ().ᜀ(pen, startPoint, endPoint);
            if (true == field.Checked)
            {
                startPoint = new PointF(bounds.X, bounds.Y);
                endPoint = new PointF(bounds.Right, bounds.Bottom);
                this.ᜍ().ᜀ(pen, startPoint, endPoint);
                startPoint = new PointF(bounds.Right, bounds.Top);
                endPoint = new PointF(bounds.Left, bounds.Bottom);
                this.ᜍ().ᜀ(pen, startPoint, endPoint);
            }
        }
    }

    /// <summary>
    /// Starts from Size scaled by the width and height percentages, optionally overrides each
    /// dimension from page or margin percentages, and finally caps each dimension at 1584 on its
    /// own, so the cap can change the aspect ratio.
    /// </summary>
    internal SizeF GetPictureSize(DocPicture docPicture)
    {
        SizeF imageSize = docPicture.Size;
        float width = imageSize.Width * docPicture.WidthScale / 100;
        float height = imageSize.Height * docPicture.HeightScale / 100;

        // With aspect ratio locked but unequal scales, an oversized result is rescaled with the
        // smaller scale on both axes; 1000 x 800 at 200/150 gives 2000 x 1200, which exceeds 1584,
        // so 150 is used and the result is 1500 x 1200.
        if (docPicture.LockAspectRatio && docPicture.WidthScale != docPicture.HeightScale)
        {
            if (width > 1584 || height > 1584)
            {
                float scale = Math.Min(docPicture.WidthScale, docPicture.HeightScale);
                width = imageSize.Width * scale / 100;
                height = imageSize.Height * scale / 100;
            }
        }
        // Relative sizing applies only when the picture has an owner section; with a null section
        // the scaled size is kept.
        if (docPicture.WidthPercent > 0 || docPicture.HeightPercent > 0)
        {
            Section section = docPicture.GetOwnerSection();
            if (section != null)
            {
                float pageWidth = section.PageSetup.PageSize.Width;
                float pageHeight = section.PageSetup.PageSize.Height;
                float clientWidth = section.PageSetup.ClientWidth;
                float clientHeight = section.PageSetup.ClientHeight;
                if (docPicture.WidthPercent > 0)
                {
                    float width1 = 0;
                    // Only Page and Margin relations set a width; any other origin leaves width1
                    // at 0, and the scaled width is kept.
                    HorizontalOrigin orignal = docPicture.RelationWidth;
                    switch (orignal)
                    {
                        case HorizontalOrigin.Page:
                            width1 = (pageWidth * docPicture.WidthPercent / 100);
                            break;
                        case HorizontalOrigin.Margin:
                            width1 = (clientWidth * docPicture.WidthPercent / 100);
                            break;
                        default:
                            break;
                    }
                    if (width1 != 0)
                        width = width1;
                }
                if (docPicture.HeightPercent > 0)
                {
                    float height1 = 0;
                    VerticalOrigin orignal = docPicture.RelationHeight;
                    switch (orignal)
                    {
                        case VerticalOrigin.Page:
                            height1 = (pageHeight * docPicture.HeightPercent / 100);
                            break;
                        case VerticalOrigin.Margin:
                            height1 = clientHeight * docPicture.HeightPercent / 100;
                            break;
                        default:
                            break;
                    }
                    if (height1 != 0)
                        height = height1;
                }
            }
        }
        if (width > 1584)
            width = 1584;
        if (height > 1584)
            height = 1584;
        SizeF size = new SizeF(width, height);
        return size;
    }

    /// <summary>
    /// True only when the sibling before previous is a FieldMark and the sibling before that is a
    /// DocOleObject; previous itself is dereferenced, so it must not be null.
    /// </summary>
    private bool IsPrecededByFieldMark(IDocumentObject previous)
    {
        bool result = false;
        if (previous.PreviousSibling != null)
        {
            if (previous.PreviousSibling is FieldMark)
            {
                if (previous.PreviousSibling.PreviousSibling != null)
                {
                    if (previous.PreviousSibling.PreviousSibling is DocOleObject)
                    {
                        result = true;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the cached metric for the font, calling GetRunDescent first on a cache miss so that
    /// the indexer below finds an entry.
    /// </summary>
    private double GetCachedHeight(__ndf9c5f253ebabc29df565b46 font)
    {
        FontMetrics hr;


        if (!ᜄ().ContainsKey(font))
        {
            GetRunDescent(font);
        }
        hr = ᜄ()[font];

        return hr.ᜂ();
    }

    /// <summary>
    /// Returns SizeF.Empty for null or empty text; format is not used by the measurement itself.
    /// </summary>
    internal SizeF MeasureString7(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format)
    {
        SizeF size = new SizeF();
        if (!(text == null))
        {
            if (text.Length != 0)
            {
                // Control characters are stripped, then U+001E and the soft hyphen U+00AD are
                // replaced by the string from BookmarkStart.b before measuring.
                text = StripControlChars(text);
                text = text.Replace("\x1e", BookmarkStart.b("", 5));
                text = text.Replace("\xAD", BookmarkStart.b("", 5));
                size = font.ᜃ(text);

                // When FloatComparer.ᜀ over the measured height, font.ᜑ() and 0.005 returns 0, the
                // height is taken from GetCachedHeight instead.
                if (FloatComparer.ᜀ(size.Height, font.ᜑ(), 0.005) == 0)
                    size.Height = (float)GetCachedHeight(font);

                return size;

            }
        }
        return SizeF.Empty;
    }

    /// <summary>
    /// Measures the whole string at once, or, when tab is true, character by character, with U+001E
    /// first replaced by the string from BookmarkStart.b.
    /// </summary>
    internal SizeF MeasureString6(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, bool tab)
    {
        SizeF size = new SizeF();
        if (!string.IsNullOrEmpty(text))
        {
            char firstChar = (char)0x1E;
            if (text.Contains("" + firstChar))
                text = text.Replace("" + firstChar, BookmarkStart.b("", 10));

            // In the per-character path the starting height is the height of the replacement
            // string measured by MeasureString7, and the width starts at 0.
            if (tab)
            {
                char[] arrarray = text.ToCharArray();
                float width = 0;
                SizeF leftSize = MeasureString7(BookmarkStart.b("", 10), font, format);
                size = new SizeF(width, leftSize.Height);
                for (int i = 0; i < arrarray.Length; i++)
                {
                    char singleChar = arrarray[i];
                    string singleCharS = singleChar + "";
                    __ndf9c5f253ebabc29df565b46 upperFont = font;
                    // Lowercase letters, spaces and no-break spaces are upper-cased and measured
                    // with DeriveSubscriptFont(font); for "aB", "A" uses the derived font and "B"
                    // uses the original font, and their widths are summed.
                    if (char.IsLower(singleChar) || singleChar == (char)0x0020 || singleChar == (char)0xA0)
                    {
                        singleCharS = singleCharS.ToUpper();
                        upperFont = DeriveSubscriptFont(font);
                    }

                    SizeF charSize = upperFont.ᜃ(singleCharS);
                    if (FloatComparer.ᜀ(charSize.Height, upperFont.ᜑ(), 0.005) == 0)
                        charSize.Height = (float)GetCachedHeight(upperFont);
                    width = size.Width + charSize.Width;
                    // The running height is the largest per-character height, and it never drops
                    // below the starting height.
                    float height = charSize.Height > size.Height ? charSize.Height : size.Height;
                    size = new SizeF(width, height);
                }
                return size;
            }

            size = font.ᜃ(text);
            if (FloatComparer.ᜀ(size.Height, font.ᜑ(), 0.005) == 0)
                size.Height = (float)GetCachedHeight(font);
            return size;
        }
        return SizeF.Empty;
    }

    /// <summary>
    /// Same as MeasureString2 with zero character spacing.
    /// </summary>
    internal SizeF MeasureString3(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, float horizontalScaling)
    {
        return MeasureString2(text, font, format, 0f, horizontalScaling);
    }

    /// <summary>
    /// Scaling is applied to the width before spacing, so the spacing added by AdjustSizeWidth is
    /// not scaled; a width of 100 at a scaling of 0.5 becomes 50 before spacing is added.
    /// </summary>
    internal SizeF MeasureString2(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, float characterSpacing, float horizontalScaling)
    {
        SizeF textSize = MeasureString7(text, font, format);
        // A scaling of 1 or of zero or less leaves the width unchanged.
        if (horizontalScaling != 1 && horizontalScaling > 0)
        {
            textSize = new SizeF(textSize.Width * horizontalScaling, textSize.Height);
        }
        // text.Length here counts the caller's string, including any characters that
        // MeasureString7 stripped or replaced in its own copy.
        if (!string.IsNullOrEmpty(text) && characterSpacing != 0)
        {
            textSize = AdjustSizeWidth(textSize, text.Length, characterSpacing);
        }
        return textSize;
    }

    /// <summary>
    /// Like MeasureString4 without horizontal scaling: MeasureString6 is used, then character
    /// spacing is applied when it is nonzero.
    /// </summary>
    internal SizeF MeasureString5(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, bool tab, float characterSpacing)
    {
        SizeF textSize = MeasureString6(text, font, format, tab);
        if (!(text == null || text == string.Empty) && 0 != characterSpacing)
        {
            textSize = AdjustSizeWidth(textSize, text.Length, characterSpacing);
        }
        return textSize;
    }

    /// <summary>
    /// Same order as MeasureString2, scaling and then spacing, but built on MeasureString6 so the
    /// per-character path is available.
    /// </summary>
    internal SizeF MeasureString4(string text, __ndf9c5f253ebabc29df565b46 font, StringFormat format, bool tab, float characterSpacing, float horizontalScaling)
    {
        SizeF textSize = MeasureString6(text, font, format, tab);
        if (horizontalScaling != 1 && horizontalScaling > 0)
        {
            textSize = new SizeF(textSize.Width * horizontalScaling, textSize.Height);
        }
        if (!(text == null || text == string.Empty) && 0 != characterSpacing)
        {
            textSize = AdjustSizeWidth(textSize, text.Length, characterSpacing);
        }
        return textSize;
    }

    /// <summary>
    /// Same on-demand cache pattern as GetCachedHeight, but keyed by System.Drawing.Font and filled
    /// by GetFontMetrics.
    /// </summary>
    private double GetFontHeight(System.Drawing.Font font)
    {
        FontMetrics hr;


        if (!ᜆ().ContainsKey(font))
        {
            GetFontMetrics(font);
        }
        hr = ᜆ()[font];
        return hr.ᜂ();
    }

    /// <summary>
    /// Null or empty text yields SizeF.Empty without calling MeasureWrappedText.
    /// </summary>
    internal SizeF MeasureStringWithFont(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
            return SizeF.Empty;
        return MeasureWrappedText(text, font, format);
    }

}
