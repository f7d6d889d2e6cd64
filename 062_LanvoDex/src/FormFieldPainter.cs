/*
 * Paints the appearance of PDF form fields (text boxes, list boxes, check boxes and round check
 * marks) onto a PdfCanvas, using the bounds, brushes, border pen, border style and the width value
 * that GetOpacity returns from a FieldAppearance. Each public painter checks its arguments, fills
 * the field bounds, strokes the border through DrawBorder or DrawRoundBorder, adds two-tone shadow
 * polygons or arcs for the Inset and Beveled styles, and then draws its text or glyph. The shared
 * brushes, a centered string format and a pen cache are static and created on first use. They are
 * all guarded by one lock on penCache, so every caller and thread gets the same instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Fields;
using LanvoDex.Graphics;

internal class FormFieldPainter
{
    /// <summary>
    /// Each brush field stays null until its getter first reads it from PdfBrushes, and the stored
    /// reference is then returned on every later call.
    /// </summary>
    private static PdfBrush whiteBrush;
    private static PdfBrush blackBrush;
    private static PdfBrush silverBrush;
    private static PdfBrush grayBrush;
    /// <summary>
    /// Holds the pens created by GetPen, keyed by color and width. This dictionary is also the
    /// single lock object for every lazy static here, so each brush and the format are created at
    /// most once, even when calls run concurrently.
    /// </summary>
    private static Dictionary<string, PdfPen> penCache = new Dictionary<string, PdfPen>();
    private static PdfStringFormat centerFormat;

    /// <summary>
    /// Takes the shared lock, reads PdfBrushes.White into the field on the first call, and returns
    /// the stored brush; the other three brush getters follow the same pattern.
    /// </summary>
    private static PdfBrush GetWhiteBrush()
    {
        lock (penCache)
        {
            if (whiteBrush == null)
            {
                whiteBrush = PdfBrushes.White;
            }
            return whiteBrush;
        }
    }

    private static PdfBrush GetBlackBrush()
    {
        lock (penCache)
        {
            if (blackBrush == null)
            {
                blackBrush = PdfBrushes.Black;
            }
            return blackBrush;
        }
    }

    private static PdfBrush GetGrayBrush()
    {
        lock (penCache)
        {
            if (grayBrush == null)
            {
                grayBrush = PdfBrushes.Gray;
            }
            return grayBrush;
        }
    }

    private static PdfBrush GetSilverBrush()
    {
        lock (penCache)
        {
            if (silverBrush == null)
            {
                silverBrush = PdfBrushes.Silver;
            }
            return silverBrush;
        }
    }

    /// <summary>
    /// Builds the one center/middle format on the first call and returns it to both check painters,
    /// so any change made to it carries into every later glyph drawn with it.
    /// </summary>
    private static PdfStringFormat GetCenterFormat()
    {
        lock (penCache)
        {
            if (centerFormat == null)
            {
                centerFormat = new PdfStringFormat(PdfTextAlignment.Center, PdfVerticalAlignment.Middle);
            }
            return centerFormat;
        }
    }

    /// <summary>
    /// Draws the shared background, border and shadows, then draws the value over the full field
    /// bounds in the stroke brush, with no inset for the border. It throws ArgumentNullException
    /// for a null canvas, field, value or font; format is not checked and goes straight to
    /// DrawString.
    /// </summary>
    public static void DrawCenteredText(PdfCanvas canvas, FieldAppearance field, string value, PdfFontBase font, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        DrawBackgroundAndBorder(canvas, field);
        canvas.DrawString(value, font, field.GetStrokeBrush(), new RectangleF(new PointF(field.GetBounds().X, field.GetBounds().Y), field.GetBounds().Size), format);
    }

    /// <summary>
    /// Unlike the other text painters, this method fills with the text brush when the style is
    /// Inset, draws its shadows after the text, and uses the reverse of DrawBackgroundAndBorder's
    /// Beveled colors (text brush top-left, white bottom-right). Every style other than Inset and
    /// Beveled still gets a top-left shadow in the text brush.
    /// </summary>
    public static void DrawFieldText(PdfCanvas canvas, FieldAppearance field, string value, PdfFontBase font, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        if (field.GetBorderStyle() != PdfBorderStyle.Inset)
        {
            canvas.DrawRectangle(field.GetFillBrush(), field.GetBounds());
        }
        else
        {
            canvas.DrawRectangle(field.GetTextBrush(), field.GetBounds());
        }
        DrawBorder(canvas, field.GetBounds(), field.GetBorderPen(), field.GetBorderStyle(), field.GetOpacity());
        // The width from GetOpacity is both the border thickness given to DrawBorder and the inset
        // of the text box. For a 100 by 20 field with width 1, the text box is (1, 1, 99, 19).
        float borderWidth = field.GetOpacity();
        RectangleF textBounds = new RectangleF(borderWidth, borderWidth, field.GetBounds().Size.Width - borderWidth, field.GetBounds().Size.Height - borderWidth);
        canvas.DrawString(value, font, field.GetStrokeBrush(), textBounds, format);
        // The shadows are painted after the string, so on these styles any glyphs that reach into
        // the shadow band are covered.
        switch (field.GetBorderStyle())
        {
            case PdfBorderStyle.Inset:
                DrawTopLeftShadow(canvas, field.GetBounds(), field.GetOpacity(), GetGrayBrush());
                DrawBottomRightShadow(canvas, field.GetBounds(), field.GetOpacity(), GetSilverBrush());
                return;
            case PdfBorderStyle.Beveled:
                DrawTopLeftShadow(canvas, field.GetBounds(), field.GetOpacity(), field.GetTextBrush());
                DrawBottomRightShadow(canvas, field.GetBounds(), field.GetOpacity(), GetWhiteBrush());
                return;
            default:
                DrawTopLeftShadow(canvas, field.GetBounds(), field.GetOpacity(), field.GetTextBrush());
                return;
        }
    }

    /// <summary>
    /// Draws a text value that can be turned to match a page rotation. The bounds are first
    /// narrowed for side padding, then optionally shifted vertically by a font-metric offset when
    /// applyOffset is set. When rotation applies and GetFlags gives a positive angle, the text is
    /// drawn inside a saved graphics state with translate and rotate transforms. It throws
    /// ArgumentNullException for a null canvas, field, value or font.
    /// </summary>
    public static void DrawRotatedFieldText(PdfCanvas canvas, FieldAppearance field, string value, PdfFontBase font, PdfStringFormat format, bool applyOffset, bool option)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        DrawBackgroundAndBorder(canvas, field);
        RectangleF rectangleF = field.GetBounds();
        // Inset and Beveled styles have a shadow band inside the border, so they get twice the
        // side padding. For a field at X 10, 100 wide, with width 1: Beveled gives X 14 and width
        // 92, while other styles give X 12 and width 96.
        if (field.GetBorderStyle() == PdfBorderStyle.Beveled || field.GetBorderStyle() == PdfBorderStyle.Inset)
        {
            rectangleF.X = rectangleF.X + 4f * field.GetOpacity();
            rectangleF.Width = rectangleF.Width - 8f * field.GetOpacity();
        }
        else
        {
            rectangleF.X = rectangleF.X + 2f * field.GetOpacity();
            rectangleF.Width = rectangleF.Width - 4f * field.GetOpacity();
        }
        if (applyOffset)
        {
            // Line spacing defaults to the font height and is replaced only by a non-zero
            // format.LineSpacing; a null format keeps the font height and is treated as not
            // subscript.
            float lineSpacing = font.Height;
            if (format != null && format.LineSpacing != 0f)
            {
                lineSpacing = format.LineSpacing;
            }
            bool isSubScript = format != null && format.SubSuperScript == PdfSubSuperScript.SubScript;
            float ascent = font.Metrics.GetAscent(format);
            float descent = font.Metrics.GetDescent(format);
            // For subscript the offset is spacing minus (height plus descent); otherwise it is
            // spacing minus ascent. Spacing 12 with ascent 9 gives an offset of 3.
            float offset = isSubScript ? lineSpacing - (font.Height + descent) : lineSpacing - ascent;
            // A rectangle at a non-zero location moves up by the offset. One whose location is
            // exactly (0, 0) gets Y = -(0 - offset) = offset, so it moves down by the same amount.
            if (rectangleF.Location != PointF.Empty)
            {
                rectangleF.Y -= offset;
            }
            else
            {
                rectangleF.Y = -(rectangleF.Y - offset);
            }
        }
        bool rotate = false;
        // rotation stays null unless the page's Rotate item is read as a referenced dictionary. A
        // non-null rotation skips the coordinate remap below, but the canvas is still rotated.
        PdfDictionary rotation = null;
        if (canvas.Layer != null && canvas.Page != null)
        {
            if (canvas.Page.Dictionary.ContainsKey("Rotate"))
            {
                rotate = true;
            }
            else
            {
                rotation = (canvas.Page.Dictionary.GetItem("Rotate") as PdfReferenceHolder).GetObject() as PdfDictionary;
                if (rotation != null && rotation.ContainsKey("Rotate"))
                {
                    rotate = true;
                }
            }
        }
        // A zero or negative angle from GetFlags, or no detected rotation, falls back to a plain
        // DrawString with no transforms.
        if (field.GetFlags() <= 0 || !rotate)
        {
            canvas.DrawString(value, font, field.GetStrokeBrush(), rectangleF, format);
            return;
        }
        // The state is saved so that the translate and rotate below affect only this one string,
        // and Restore undoes them before returning.
        PdfGraphicsState pdfGraphicsState = canvas.Save();
        if (rotation == null)
        {
            SizeF size = canvas.Size;
            // Only 90, 180 and 270 remap the rectangle and move the origin. Any other positive
            // angle keeps both unchanged and is still applied by RotateTransform.
            switch (field.GetFlags())
            {
                // X becomes page height minus the rectangle's bottom edge, Y becomes the old X,
                // the sides swap, and the origin moves to (0, page height). On a 600 by 800 page,
                // (50, 100, 200, 20) becomes (680, 50, 20, 200).
                case 90:
                {
                    float x = rectangleF.X;
                    rectangleF.X = size.Height - (rectangleF.Y + rectangleF.Height);
                    rectangleF.Y = x;
                    float height = rectangleF.Height;
                    rectangleF.Height = rectangleF.Width;
                    rectangleF.Width = height;
                    canvas.TranslateTransform(0f, size.Height);
                    break;
                }
                // Both axes are mirrored within the page and the origin moves to (page width, page
                // height). The same example becomes (350, 680, 200, 20).
                case 180:
                {
                    rectangleF.X = size.Width - (rectangleF.X + rectangleF.Width);
                    rectangleF.Y = size.Height - (rectangleF.Y + rectangleF.Height);
                    canvas.TranslateTransform(size.Width, size.Height);
                    break;
                }
                // X takes the old Y, Y becomes page width minus the old right edge, the sides
                // swap, and the origin moves to (page width, 0). The same example becomes (100,
                // 350, 20, 200).
                case 270:
                {
                    float x2 = rectangleF.X;
                    rectangleF.X = rectangleF.Y;
                    rectangleF.Y = size.Width - (x2 + rectangleF.Width);
                    float height2 = rectangleF.Height;
                    rectangleF.Height = rectangleF.Width;
                    rectangleF.Width = height2;
                    canvas.TranslateTransform(size.Width, 0f);
                    break;
                }
            }
        }
        // The canvas is turned by the negated angle, and this happens whether or not the rectangle
        // was remapped above.
        canvas.RotateTransform(-field.GetFlags());
        canvas.DrawString(value, font, field.GetStrokeBrush(), rectangleF, format);
        canvas.Restore(pdfGraphicsState);
    }

    /// <summary>
    /// Draws the shared background, border and shadows, then draws each item on its own row, with a
    /// highlight on rows whose index appears in selectedIndices. Row positions are computed from
    /// (0, 0) rather than from the field's X and Y. It throws ArgumentNullException for a null
    /// canvas, field, items or font.
    /// </summary>
    public static void DrawListItems(PdfCanvas canvas, FieldAppearance field, PdfListFieldItemCollection items, int[] selectedIndices, PdfFontBase font, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        if (items == null)
        {
            throw new ArgumentNullException("items");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        DrawBackgroundAndBorder(canvas, field);
        int i = 0;
        for (int count = items.Count; i < count; i++)
        {
            PdfListFieldItem pdfListFieldItem = items[i];
            PointF location = PointF.Empty;
            float borderWidth = field.GetOpacity();
            float doubleWidth = 2f * borderWidth;
            bool isThick = field.GetBorderStyle() == PdfBorderStyle.Inset || field.GetBorderStyle() == PdfBorderStyle.Beveled;
            if (isThick)
            {
                location.X = 2f * doubleWidth;
                // With width 1 and font size 10, row 2 of a thin style sits at X 2 and Y = 3·1 +
                // 10·2 = 23. A thick style puts it at X 4 and Y = 4·1 + 20 = 24, so each row gains
                // one extra width of top padding.
                location.Y = (i + 2) * borderWidth + font.Size * i;
            }
            else
            {
                location.X = doubleWidth;
                location.Y = (i + 1) * borderWidth + font.Size * i;
            }
            PdfBrush brush = field.GetStrokeBrush();
            RectangleF rect = field.GetBounds();
            float width = rect.Width - doubleWidth;
            // The clip keeps the full bounds but trims the bottom by one width, or two for thick
            // styles, so rows that reach the bottom border are cut off. SetClip runs on every
            // iteration without a matching reset here, so the clip remains on the canvas after the
            // method returns.
            RectangleF clip = rect;
            if (isThick)
            {
                clip.Height -= doubleWidth;
            }
            else
            {
                clip.Height -= borderWidth;
            }
            canvas.SetClip(clip, PdfFillMode.Winding);
            bool selected = false;
            // Any match of i selects the row; a duplicate index has no further effect, and the
            // whole array is scanned for every item.
            foreach (int index in selectedIndices)
            {
                if (index == i)
                {
                    selected = true;
                }
            }
            // A selected row gets a filled box one font height tall that starts just inside the
            // left border, or two widths in for thick styles, which also shrink it by two more
            // widths. Its text then switches from the stroke brush to a second solid brush.
            if (selected)
            {
                float x = rect.X + borderWidth;
                if (isThick)
                {
                    x += borderWidth;
                    width -= doubleWidth;
                }
                brush = new PdfSolidBrush(new PdfRGBColor(255, 51, 153, 255));
                canvas.DrawRectangle(brush, x, location.Y, width, font.Height);
                brush = new PdfSolidBrush(new PdfRGBColor(255, 255, 255, 255));
            }
            // The item's Value is used only when Text is null, so an empty Text string is drawn as
            // it is.
            string text = pdfListFieldItem.Text != null ? pdfListFieldItem.Text : pdfListFieldItem.Value;
            // The text box width is the field width minus two border widths, minus the row's X. A
            // 100-wide thin field with width 1 gives 98 - 2 = 96. Selected thick rows lose two
            // more widths.
            RectangleF bounds = new RectangleF(location.X, location.Y, width - location.X, font.Height);
            canvas.DrawString(text, font, brush, bounds, format);
        }
    }

    /// <summary>
    /// Delegates with a null font, so DrawCheckBoxWithFont picks its default glyph font.
    /// </summary>
    public static void DrawCheckBox(PdfCanvas canvas, FieldAppearance field, string exportValue, PdfCheckFieldState state)
    {
        DrawCheckBoxWithFont(canvas, field, exportValue, state, null);
    }

    /// <summary>
    /// Fills the box, using the text brush only for pressed states of styles other than Beveled and
    /// Underline. It then strokes the border and adds shadows, whose two colors swap places between
    /// pressed and unpressed Beveled boxes. For the checked states it draws exportValue centered in
    /// the field. A null font is replaced with a ZapfDingbats font, so exportValue is rendered in
    /// that symbol font.
    /// </summary>
    public static void DrawCheckBoxWithFont(PdfCanvas canvas, FieldAppearance field, string exportValue, PdfCheckFieldState state, PdfFontBase font)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        if (exportValue == null)
        {
            throw new ArgumentNullException("exportValue");
        }
        switch (state)
        {
            case PdfCheckFieldState.Unchecked:
            case PdfCheckFieldState.Checked:
                canvas.DrawRectangle(field.GetFillBrush(), field.GetBounds());
                break;
            case PdfCheckFieldState.PressedUnchecked:
            case PdfCheckFieldState.PressedChecked:
                if (field.GetBorderStyle() == PdfBorderStyle.Beveled || field.GetBorderStyle() == PdfBorderStyle.Underline)
                {
                    canvas.DrawRectangle(field.GetFillBrush(), field.GetBounds());
                }
                else
                {
                    canvas.DrawRectangle(field.GetTextBrush(), field.GetBounds());
                }
                break;
        }
        DrawBorder(canvas, field.GetBounds(), field.GetBorderPen(), field.GetBorderStyle(), field.GetOpacity());
        // Styles other than Beveled and Inset get no shadow in either branch.
        if (state == PdfCheckFieldState.PressedChecked || state == PdfCheckFieldState.PressedUnchecked)
        {
            switch (field.GetBorderStyle())
            {
                case PdfBorderStyle.Beveled:
                    DrawTopLeftShadow(canvas, field.GetBounds(), field.GetOpacity(), field.GetTextBrush());
                    DrawBottomRightShadow(canvas, field.GetBounds(), field.GetOpacity(), GetWhiteBrush());
                    break;
                case PdfBorderStyle.Inset:
                    DrawTopLeftShadow(canvas, field.GetBounds(), field.GetOpacity(), GetBlackBrush());
                    DrawBottomRightShadow(canvas, field.GetBounds(), field.GetOpacity(), GetWhiteBrush());
                    break;
            }
        }
        else
        {
            switch (field.GetBorderStyle())
            {
                case PdfBorderStyle.Beveled:
                    DrawTopLeftShadow(canvas, field.GetBounds(), field.GetOpacity(), GetWhiteBrush());
                    DrawBottomRightShadow(canvas, field.GetBounds(), field.GetOpacity(), field.GetTextBrush());
                    break;
                case PdfBorderStyle.Inset:
                    DrawTopLeftShadow(canvas, field.GetBounds(), field.GetOpacity(), GetGrayBrush());
                    DrawBottomRightShadow(canvas, field.GetBounds(), field.GetOpacity(), GetSilverBrush());
                    break;
            }
        }
        if (state == PdfCheckFieldState.Checked || state == PdfCheckFieldState.PressedChecked)
        {
            if (font == null)
            {
                // The default glyph size is 0.4 times the field height, truncated to an integer. A
                // 25-point box gives (int)10.0 = 10, and a 22-point box gives (int)8.8 = 8.
                int size = (int)(field.GetBounds().Height * 0.4);
                font = new PdfFont(PdfFontFamily.ZapfDingbats, size);
            }
            // The shared center format places the glyph in the middle of the full bounds, with no
            // inset for the border.
            canvas.DrawString(exportValue, font, field.GetStrokeBrush(), field.GetBounds(), GetCenterFormat());
        }
    }

    /// <summary>
    /// Checks its two arguments and then draws only the shared background, border and shadows;
    /// ApplyBorderPadding below has the same body.
    /// </summary>
    public static void DrawFieldBorder(PdfCanvas canvas, FieldAppearance field)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        DrawBackgroundAndBorder(canvas, field);
    }

    /// <summary>
    /// Draws an ellipse that fills the bounds, a round border and two-tone arcs. For the checked
    /// states it also draws the value in a ZapfDingbats font sized from the field height. The
    /// ellipse uses the text brush only for pressed states of styles other than Beveled and
    /// Underline.
    /// </summary>
    public static void DrawCheckMark(PdfCanvas canvas, FieldAppearance field, string value, PdfCheckFieldState state)
    {
        switch (state)
        {
            case PdfCheckFieldState.PressedUnchecked:
            case PdfCheckFieldState.PressedChecked:
                if (field.GetBorderStyle() == PdfBorderStyle.Beveled || field.GetBorderStyle() == PdfBorderStyle.Underline)
                {
                    canvas.DrawEllipse(field.GetFillBrush(), field.GetBounds());
                }
                else
                {
                    canvas.DrawEllipse(field.GetTextBrush(), field.GetBounds());
                }
                break;
            default:
                canvas.DrawEllipse(field.GetFillBrush(), field.GetBounds());
                break;
        }
        DrawRoundBorder(canvas, field.GetBounds(), field.GetBorderPen(), field.GetOpacity());
        DrawRoundShadow(canvas, field, state);
        if (state != PdfCheckFieldState.Checked && state != PdfCheckFieldState.PressedChecked)
        {
            return;
        }
        float size;
        switch (field.GetBorderStyle())
        {
            case PdfBorderStyle.Beveled:
            case PdfBorderStyle.Inset:
                // The glyph size is the height less the border band, divided by 1.5. A 20-point
                // field with width 1 gives (20 - 4)/1.5 ≈ 10.67 for thick styles and (20 - 2)/1.5
                // = 12 for the rest.
                size = (float)((field.GetBounds().Height - 4f * field.GetOpacity()) / 1.5f);
                break;
            default:
                size = (float)((field.GetBounds().Height - 2f * field.GetOpacity()) / 1.5f);
                break;
        }
        // Empty bounds force a size of 0, which the formula would otherwise make negative whenever
        // the width is positive.
        if (field.GetBounds() == RectangleF.Empty)
        {
            size = 0f;
        }
        PdfFontBase font = new PdfFont(PdfFontFamily.ZapfDingbats, size);
        canvas.DrawString(value, font, field.GetStrokeBrush(), field.GetBounds(), GetCenterFormat());
    }

    public static void ApplyBorderPadding(PdfCanvas canvas, FieldAppearance field)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        DrawBackgroundAndBorder(canvas, field);
    }

    /// <summary>
    /// Draws nothing for a null pen, a width of zero or less, or an empty pen color. Otherwise it
    /// strokes a rectangle inset by half the width, so a stroke of that width lands inside the
    /// bounds. For Underline it draws one line half a width above the bottom edge instead. Bounds
    /// (0, 0, 100, 20) with width 2 give the rectangle (1, 1, 98, 18).
    /// </summary>
    private static void DrawBorder(PdfCanvas canvas, RectangleF bounds, PdfPen pen, PdfBorderStyle style, float width)
    {
        if (pen != null)
        {
            PdfRGBColor color = pen.Color;
            if (width > 0f && !color.IsEmpty)
            {
                if (style != PdfBorderStyle.Underline)
                {
                    RectangleF rectangleF = new RectangleF(bounds.X + width / 2f, bounds.Y + width / 2f, bounds.Width - width, bounds.Height - width);
                    canvas.DrawRectangle(pen, rectangleF);
                }
                else
                {
                    canvas.DrawLine(pen, bounds.X, bounds.Y + bounds.Height - width / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height - width / 2f);
                }
            }
        }
    }

    /// <summary>
    /// Skips an empty rectangle; otherwise it strokes an ellipse inset by half the width on each
    /// side, in the same way DrawBorder insets its rectangle.
    /// </summary>
    private static void DrawRoundBorder(PdfCanvas canvas, RectangleF bounds, PdfPen pen, float width)
    {
        RectangleF rectangleF = bounds;
        if (rectangleF != RectangleF.Empty)
        {
            rectangleF = new RectangleF(bounds.X + width / 2f, bounds.Y + width / 2f, bounds.Width - width, bounds.Height - width);
            canvas.DrawEllipse(pen, rectangleF);
        }
    }

    /// <summary>
    /// This is the first drawing step for every painter except DrawFieldText, DrawCheckBoxWithFont
    /// and DrawCheckMark. It fills with the fill brush and draws the border, then adds the Inset
    /// shadows (gray top-left, silver bottom-right) or the Beveled shadows (white top-left, text
    /// brush bottom-right). Any other style gets no shadow.
    /// </summary>
    private static void DrawBackgroundAndBorder(PdfCanvas canvas, FieldAppearance field)
    {
        canvas.DrawRectangle(field.GetFillBrush(), field.GetBounds());
        DrawBorder(canvas, field.GetBounds(), field.GetBorderPen(), field.GetBorderStyle(), field.GetOpacity());
        switch (field.GetBorderStyle())
        {
            case PdfBorderStyle.Inset:
                DrawTopLeftShadow(canvas, field.GetBounds(), field.GetOpacity(), GetGrayBrush());
                DrawBottomRightShadow(canvas, field.GetBounds(), field.GetOpacity(), GetSilverBrush());
                break;
            case PdfBorderStyle.Beveled:
                DrawTopLeftShadow(canvas, field.GetBounds(), field.GetOpacity(), GetWhiteBrush());
                DrawBottomRightShadow(canvas, field.GetBounds(), field.GetOpacity(), field.GetTextBrush());
                break;
        }
    }

    /// <summary>
    /// Fills an L-shaped band one width wide, just inside the border, along the left and top edges,
    /// with the inner corner at 2w. Bounds (0, 0, 100, 20) with w 1 give the points (1,1), (1,19),
    /// (2,18), (2,2), (98,2), (99,1).
    /// </summary>
    private static void DrawTopLeftShadow(PdfCanvas canvas, RectangleF bounds, float width, PdfBrush brush)
    {
        PdfPath pdfPath = new PdfPath();
        PointF[] value = new PointF[6]
        {
            new PointF(bounds.X + width, bounds.Y + width),
            new PointF(bounds.X + width, bounds.Bottom - width),
            new PointF(bounds.X + 2f * width, bounds.Bottom - 2f * width),
            new PointF(bounds.X + 2f * width, bounds.Y + 2f * width),
            new PointF(bounds.Right - 2f * width, bounds.Y + 2f * width),
            new PointF(bounds.Right - width, bounds.Y + width)
        };
        pdfPath.AddPolygon(value);
        canvas.DrawPath(brush, pdfPath);
    }

    /// <summary>
    /// Fills the matching band along the bottom and right edges. It shares the diagonal corner
    /// points of the top-left band, so the two tones meet at the lower-left and upper-right
    /// corners. The same example gives (1,19), (2,18), (98,18), (98,2), (99,1), (99,19).
    /// </summary>
    private static void DrawBottomRightShadow(PdfCanvas canvas, RectangleF bounds, float width, PdfBrush brush)
    {
        PdfPath pdfPath = new PdfPath();
        PointF[] value = new PointF[6]
        {
            new PointF(bounds.X + width, bounds.Bottom - width),
            new PointF(bounds.X + 2f * width, bounds.Bottom - 2f * width),
            new PointF(bounds.Right - 2f * width, bounds.Bottom - 2f * width),
            new PointF(bounds.Right - 2f * width, bounds.Y + 2f * width),
            new PointF(bounds.X + bounds.Width - width, bounds.Y + width),
            new PointF(bounds.Right - width, bounds.Bottom - width)
        };
        pdfPath.AddPolygon(value);
        canvas.DrawPath(brush, pdfPath);
    }

    /// <summary>
    /// Strokes two 180-degree arcs on the bounds shrunk by 1.5 widths per side; bounds (0, 0, 20,
    /// 20) with width 1 become (1.5, 1.5, 17, 17). The arcs start at 135 and -45 degrees, so
    /// together they make the whole circle in two colors. Only Beveled and Inset styles set both
    /// pens, so other styles draw nothing. The text brush is cast to PdfSolidBrush, so any other
    /// brush type throws InvalidCastException.
    /// </summary>
    private static void DrawRoundShadow(PdfCanvas canvas, FieldAppearance field, PdfCheckFieldState state)
    {
        float width = field.GetOpacity();
        RectangleF rectangle = field.GetBounds();
        rectangle.Inflate(-1.5f * width, -1.5f * width);
        PdfPen pdfPen = null;
        PdfPen pdfPen2 = null;
        PdfSolidBrush pdfSolidBrush = (PdfSolidBrush)field.GetTextBrush();
        PdfRGBColor rGBColor = pdfSolidBrush.Color;
        switch (field.GetBorderStyle())
        {
            case PdfBorderStyle.Beveled:
                switch (state)
                {
                    case PdfCheckFieldState.Unchecked:
                    case PdfCheckFieldState.Checked:
                        pdfPen = GetPen(new PdfRGBColor(255, 255, 255), width);
                        pdfPen2 = GetPen(rGBColor, width);
                        break;
                    case PdfCheckFieldState.PressedUnchecked:
                    case PdfCheckFieldState.PressedChecked:
                        pdfPen = GetPen(rGBColor, width);
                        pdfPen2 = GetPen(new PdfRGBColor(255, 255, 255), width);
                        break;
                }
                break;
            case PdfBorderStyle.Inset:
                switch (state)
                {
                    case PdfCheckFieldState.Unchecked:
                    case PdfCheckFieldState.Checked:
                        pdfPen = GetPen(new PdfRGBColor(255, 128, 128, 128), width);
                        pdfPen2 = GetPen(new PdfRGBColor(255, 192, 192, 192), width);
                        break;
                    case PdfCheckFieldState.PressedUnchecked:
                    case PdfCheckFieldState.PressedChecked:
                        pdfPen = GetPen(new PdfRGBColor(0, 0, 0), width);
                        // Pressed Inset marks use the same color for both arcs, so this case shows
                        // no two-tone split.
                        pdfPen2 = GetPen(new PdfRGBColor(0, 0, 0), width);
                        break;
                }
                break;
        }
        if (pdfPen != null && pdfPen2 != null)
        {
            canvas.DrawArc(pdfPen, rectangle, 135f, 180f);
            canvas.DrawArc(pdfPen2, rectangle, -45f, 180f);
        }
    }

    /// <summary>
    /// Returns one shared pen for each key built from the color's string form and the width, and
    /// creates it under the lock on the first request. Callers all get the same instance, so a
    /// change to its properties affects every later use of that key.
    /// </summary>
    private static PdfPen GetPen(PdfRGBColor color, float width)
    {
        string text = string.Format("{0}-{1}", color, width);
        PdfPen value = null;
        lock (penCache)
        {
            if (!penCache.ContainsKey(text))
            {
                value = new PdfPen(color, width);
                penCache[text] = value;
            }
            else
            {
                value = penCache[text];
            }
        }
        return value;
    }
}
