/*
 * Measures text and pictures and draws check-box form fields for page layout. The MeasureText
 * overloads form a chain: the three-argument overload, or the four-argument one taking a bool,
 * does the real measuring, and the others then scale the width and call ExtendSize. When a
 * measured height matches the font's own height within 0.005, it is swapped for a line height
 * taken from a metrics cache. GetCachedHeight and GetCachedFontHeight read those caches, which
 * GetRunAscent or GetFontMetrics fill on a miss. DrawCheckBox picks the PostScript graphics or the
 * normal graphics.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Drawing;
using System.Drawing.Imaging;
using System;
using System.Linq;
using WelriTec.Documents;

internal partial class FontResolver : PageLayouter, IDisposable
{
    #region Methods
    /// <summary>
    /// Builds a copy of img through a color matrix that scales red, green and blue by one factor
    /// and adds one offset to each, leaving alpha as it is. The parameters t and bound are not
    /// read.
    /// </summary>
    Bitmap ApplyColorMatrix(Bitmap img, float t, RectangleF bound)
    {
        float[][] matrix = {
                               new float[]{0.85f, 0, 0, 0, 0},
                               new float[]{0, 0.85f, 0, 0, 0},
                               new float[]{0, 0, 0.85f, 0, 0},
                               new float[]{0, 0, 0, 1, 0},
                               new float[]{0.84999996f, 0.84999996f, 0.84999996f, 0, 1f}
                           };
        ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(matrix);
        System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
        attributes.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
        Bitmap bit = new Bitmap(img.Width, img.Height);
        using (Graphics g = Graphics.FromImage(bit))
        {
            g.DrawImage(img, new Rectangle(0, 0, img.Width + 1, img.Height + 1), 0, 0, img.Width + 1, img.Height + 1, GraphicsUnit.Pixel, attributes);
        }
        return bit;
    }

    /// <summary>
    /// The box is inset by the pen width on every side, so the stroke stays inside the layout
    /// bounds. For example, dimensions (0, 0, 10, 10) with a 0.6 pen give (0.6, 0.6, 8.8, 8.8).
    /// </summary>
    internal void DrawCheckBox(CheckBoxFormField field, LayoutItem doc)
    {
        Pen pen = new Pen(ResolveTextColor(field.CharacterFormat));
        pen.Width = 0.6f;
        RectangleF rect = doc.Dimensions;
        float x = rect.X + pen.Width;
        RectangleF rect2 = doc.Dimensions;
        float y = rect2.Y + pen.Width;
        RectangleF rect3 = doc.Dimensions;
        float width = rect3.Width - 2 * pen.Width;
        RectangleF rect4 = doc.Dimensions;
        RectangleF rect5 = new RectangleF(x, y, width, rect4.Height - 2 * pen.Width);
        // The PostScript path draws the border as four separate lines instead of DrawRectangle. It
        // returns early so the box is not drawn a second time on the normal graphics.
        if (UsePsCoversion())
        {
            PointF pf = new PointF(rect5.X, rect5.Y);
            PointF pf2 = new PointF(rect5.Right, rect5.Y);
            GetPsGraphics().DrawLine(pen, pf, pf2);
            pf = new PointF(rect5.Right, rect5.Y);
            pf2 = new PointF(rect5.Right, rect5.Bottom);
            GetPsGraphics().DrawLine(pen, pf, pf2);
            pf = new PointF(rect5.Right, rect5.Bottom);
            pf2 = new PointF(rect5.X, rect5.Bottom);
            GetPsGraphics().DrawLine(pen, pf, pf2);
            pf = new PointF(rect5.X, rect5.Bottom);
            pf2 = new PointF(rect5.X, rect5.Y);
            GetPsGraphics().DrawLine(pen, pf, pf2);
            // A checked box gets an X made of its two diagonals.
            if (field.Checked)
            {
                pf = new PointF(rect5.X, rect5.Y);
                pf2 = new PointF(rect5.Right, rect5.Bottom);
                GetPsGraphics().DrawLine(pen, pf, pf2);
                pf = new System.Drawing.PointF(rect5.Right, rect5.Top);
                pf2 = new System.Drawing.PointF(rect5.Left, rect5.Bottom);
                GetPsGraphics().DrawLine(pen, pf, pf2);
            }
            return;
        }
        GetGraphics().DrawRectangle(pen, rect5.X, rect5.Y, rect5.Width, rect5.Height);
        if (field.Checked)
        {
            PointF pf = new System.Drawing.PointF(rect5.X, rect5.Y);
            PointF pf2 = new System.Drawing.PointF(rect5.Right, rect5.Bottom);
            GetGraphics().DrawLine(pen, pf, pf2);
            pf = new System.Drawing.PointF(rect5.Right, rect5.Top);
            pf2 = new System.Drawing.PointF(rect5.Left, rect5.Bottom);
            GetGraphics().DrawLine(pen, pf, pf2);
        }
    }

    /// <summary>
    /// The scale factors are percentages. For example, Size 100x50 with WidthScale 200 and
    /// HeightScale 100 gives 200x50.
    /// </summary>
    internal SizeF GetPictureSize(DocPicture pd)
    {
        SizeF size = pd.Size;
        float num = size.Width * pd.WidthScale / 100f;
        SizeF size2 = pd.Size;
        float num2 = size2.Height * pd.HeightScale / 100f;

        // With the aspect ratio locked, if either scaled side exceeds 1584, both sides use the
        // smaller scale. For example, 1000x500 at scales 200/100 first gives 2000x500, and then
        // 1000x500 at scale 100.
        if (pd.LockAspectRatio && pd.WidthScale != pd.HeightScale && (num > 1584f || num2 > 1584f))
        {
            float val = Math.Min(pd.WidthScale, pd.HeightScale);
            SizeF size3 = pd.Size;
            num = size3.Width * val / 100f;
            SizeF size4 = pd.Size;
            num2 = size4.Height * val / 100f;
        }

        // Percent sizing overrides the scaled size, but only when the picture has an owner
        // section.
        if (pd.WidthPercent > 0f || pd.HeightPercent > 0f)
        {
            Section ownerSection = pd.GetOwnerSection();
            if (ownerSection != null)
            {
                SizeF pageSize = ownerSection.PageSetup.PageSize;
                float width = pageSize.Width;
                pageSize = ownerSection.PageSetup.PageSize;
                float height2 = pageSize.Height;
                float clientWidth = ownerSection.PageSetup.ClientWidth;
                float clientHeight = ownerSection.PageSetup.ClientHeight;
                if (pd.WidthPercent > 0f)
                {
                    float percentWidth = 0f;
                    // Only the Margin and Page origins are handled. Any other origin leaves
                    // percentWidth at 0, so the scaled width is kept.
                    switch (pd.RelationWidth)
                    {
                        case HorizontalOrigin.Margin:
                            percentWidth = clientWidth * pd.WidthPercent / 100f;
                            break;
                        case HorizontalOrigin.Page:
                            percentWidth = width * pd.WidthPercent / 100f;
                            break;
                    }
                    if (percentWidth != 0f)
                    {
                        num = percentWidth;
                    }
                }
                if (pd.HeightPercent > 0f)
                {
                    float percentHeight = 0f;
                    switch (pd.RelationHeight)
                    {
                        case VerticalOrigin.Margin:
                            percentHeight = clientHeight * pd.HeightPercent / 100f;
                            break;
                        case VerticalOrigin.Page:
                            percentHeight = height2 * pd.HeightPercent / 100f;
                            break;
                    }
                    if (percentHeight != 0f)
                    {
                        num2 = percentHeight;
                    }
                }
            }
        }

        // Each side is capped at 1584 on its own, so this step does not keep the aspect ratio.
        if (num > 1584f)
        {
            num = 1584f;
        }
        if (num2 > 1584f)
        {
            num2 = 1584f;
        }
        return new SizeF(num, num2);
    }

    /// <summary>
    /// Returns true only when the previous sibling is a FieldMark and the sibling before that is a
    /// DocOleObject.
    /// </summary>
    private bool IsPrecededByFieldMark(IDocumentObject obj)
    {
        bool result = false;
        if (obj.PreviousSibling != null
            && obj.PreviousSibling is FieldMark
            && obj.PreviousSibling.PreviousSibling != null
            && obj.PreviousSibling.PreviousSibling is DocOleObject)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// On a cache miss, GetRunAscent is called, and the indexer that follows expects it to have
    /// added the entry for this font.
    /// </summary>
    private double GetCachedHeight(FontHandle font)
    {
        if (!GetRunHeightCache().ContainsKey(font))
        {
            GetRunAscent(font);
        }
        FontMetrics fmheightCache = GetRunHeightCache()[font];
        return fmheightCache.GetLineHeight();
    }

    /// <summary>
    /// 测量字符串
    /// </summary>
    internal SizeF MeasureText(string str, FontHandle font, StringFormat format)
    {
        SizeF Size = new SizeF();
        char c = '\u001e';
        const int PIXEL = 14;
        if (string.IsNullOrEmpty(str))
        {
            return SizeF.Empty;
        }

        // Separators are stripped, and both the U+001E character and the soft hyphen are replaced
        // with the same Cache result before measuring.
        str = StripSeparators(str);
        str = str.Replace(c.ToString(), WelriTec.BookmarkStart.Cache("", PIXEL));
        str = str.Replace('\xAD'.ToString(), WelriTec.BookmarkStart.Cache("", PIXEL));

        Size = font.Measure(str);
        // If the measured height equals the font height at a 0.005 tolerance, the cached line
        // height is returned instead.
        if (FloatComparer.Compare(Size.Height, font.GetHeight(), 0.005) == 0)
        {
            Size.Height = (float)GetCachedHeight(font);
        }
        return Size;
    }

    /// <summary>
    /// Unlike the three-argument overload, this one does not call StripSeparators or replace the
    /// soft hyphen. It only replaces U+001E.
    /// </summary>
    internal SizeF MeasureText(string str, FontHandle font, StringFormat format, bool IsHAN)
    {
        const int KEY = 1;
        if (string.IsNullOrEmpty(str))
        {
            return SizeF.Empty;
        }
        SizeF Size = new SizeF();
        char m_01 = '\u001e';
        if (str.Contains(m_01.ToString()))
        {
            str = str.Replace(m_01.ToString(), WelriTec.BookmarkStart.Cache(" ", KEY));
        }
        if (!IsHAN)
        {
            Size = font.Measure(str);
            if (FloatComparer.Compare(Size.Height, font.GetHeight(), 0.005) == 0)
            {
                Size.Height = (float)GetCachedHeight(font);
            }
            return Size;
        }

        // The IsHAN path measures character by character. The height starts from the height of the
        // replacement string, measured by the three-argument overload.
        char[] chars = str.ToCharArray();
        SizeF sizehan = MeasureText(WelriTec.BookmarkStart.Cache(" ", KEY), font, format);
        Size = new SizeF(0f, sizehan.Height);
        for (int arg_index = 0; arg_index < chars.Length; arg_index++)
        {
            char m_tmp = chars[arg_index];
            string strHAN = m_tmp.ToString();
            FontHandle analog_font = font;
            // Lowercase letters, spaces and no-break spaces are measured as their uppercase form,
            // using the font returned by CreateSubscriptInfo. For example, "a" is measured as "A"
            // in that font.
            if (char.IsLower(m_tmp) || m_tmp == ' ' || m_tmp == '\xa0')
            {
                strHAN = strHAN.ToUpper();
                analog_font = CreateSubscriptInfo(font);
            }
            SizeF charSize = analog_font.Measure(strHAN);
            if (FloatComparer.Compare(charSize.Height, analog_font.GetHeight(), 0.005) == 0)
            {
                charSize.Height = (float)GetCachedHeight(analog_font);
            }
            // Widths add up and the height keeps the largest value. For example, characters 5 and
            // 3 wide give a width of 8.
            float calc = Size.Width + charSize.Width;
            float emHeight = charSize.Height > Size.Height ? charSize.Height : Size.Height;
            Size = new SizeF(calc, emHeight);
        }
        return Size;
    }

    /// <summary>
    /// Delegates with nowX set to 0, so only the width multiplier applies.
    /// </summary>
    internal SizeF MeasureText(string str, FontHandle font, StringFormat format, float Width)
    {
        return MeasureText(str, font, format, 0f, Width);
    }

    /// <summary>
    /// 测量字符串
    /// </summary>
    internal SizeF MeasureText(string str, FontHandle font, StringFormat format, float nowX, float Width)
    {
        SizeF size = MeasureText(str, font, format);
        // Width acts as a width multiplier, skipped when it is 1 or not positive. For example, a
        // width of 40 with Width 1.5 becomes 60.
        if (Width != 1f && Width > 0f)
        {
            size = new SizeF(size.Width * Width, size.Height);
        }
        // A nonzero nowX goes to ExtendSize along with the character count, and only for non-empty
        // text.
        if (!string.IsNullOrEmpty(str) && nowX != 0f)
        {
            size = ExtendSize(size, str.Length, nowX);
        }
        return size;
    }

    /// <summary>
    /// 测量字符串
    /// </summary>
    internal SizeF MeasureText(string str, FontHandle font, StringFormat format, bool IsHAN, float Width)
    {
        // Here Width is not a multiplier. It is passed straight to ExtendSize when nonzero.
        SizeF size = MeasureText(str, font, format, IsHAN);
        if (!string.IsNullOrEmpty(str) && Width != 0f)
        {
            size = ExtendSize(size, str.Length, Width);
        }
        return size;
    }

    internal SizeF MeasureText(string str, FontHandle font, StringFormat format, bool IsHAN, float nowX, float Width)
    {
        // Same steps as the nowX/Width overload without IsHAN, but the base measurement honours
        // IsHAN.
        SizeF size = MeasureText(str, font, format, IsHAN);
        if (Width != 1f && Width > 0f)
        {
            size = new SizeF(size.Width * Width, size.Height);
        }
        if (!string.IsNullOrEmpty(str) && nowX != 0f)
        {
            size = ExtendSize(size, str.Length, nowX);
        }
        return size;
    }

    /// <summary>
    /// Same cache pattern as GetCachedHeight, but keyed by Font and filled by GetFontMetrics.
    /// </summary>
    private double GetCachedFontHeight(Font font)
    {
        if (!GetFontHeightCache().ContainsKey(font))
        {
            GetFontMetrics(font);
        }
        FontMetrics metrics = GetFontHeightCache()[font];
        return metrics.GetLineHeight();
    }

    internal SizeF MeasureTextWithFont(string str, Font font, StringFormat format)
    {
        // Null or empty text returns SizeF.Empty without measuring.
        if (str != null && str.Length != 0)
        {
            return MeasureText(str, font, format);
        }
        return SizeF.Empty;
    }

    #endregion
}
