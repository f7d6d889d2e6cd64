/*
 * Paints the visible appearance of form fields (text boxes, list boxes, check boxes and round
 * check buttons) onto a PdfCanvas, reading colours, pen, border style, border width and bounds
 * from a FieldAppearance through its accessor methods. Each public Draw method paints in a fixed
 * order: background fill, then border, then three-dimensional bevel bands chosen by border style
 * and pressed state, then the text or glyph on top. Shared pens, brushes and the centred string
 * format are held in static fields that are created on first use. Access to them is serialized by
 * locking the pen cache dictionary.
 */
using LanvoDex;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class FieldAppearancePainter
{
    #region Fields
    // only these fields need to be locked against simultaneous write from multiple threads
    private static PdfBrush whiteBrush;
    private static PdfBrush blackBrush;
    private static PdfBrush silverBrush;
    private static PdfBrush grayBrush;
    /// <summary>
    /// Keyed by the formatted colour and width, so one pen object is reused for each colour and
    /// width pair requested by the round bevel.
    /// </summary>
    private static Dictionary<string, PdfPen> penCache = new Dictionary<string, PdfPen>();
    /// <summary>
    /// Centred horizontally and vertically; used for check glyphs, which are drawn across the whole
    /// field rectangle.
    /// </summary>
    private static PdfStringFormat centerFormat;
    #endregion
    #region FieldAppearancePainter()
    /// <summary>
    /// Explicitly leaves every lazy field null, so the getters build each object the first time it
    /// is asked for.
    /// </summary>
    static FieldAppearancePainter()
    {
        whiteBrush = null;
        blackBrush = null;
        silverBrush = null;
        grayBrush = null;
        centerFormat = null;
    }

    #endregion
    #region DrawTextValue(PdfCanvas, FieldAppearance, string, PdfFontBase, PdfStringFormat)
    /// <summary>
    /// Draws the standard field frame and then the text over the full field rectangle using the
    /// wlw() brush. The format may be null because it is passed straight to DrawString. Every other
    /// argument is checked and throws ArgumentNullException when null.
    /// </summary>
    public static void DrawTextValue(PdfCanvas canvas, FieldAppearance field, string text, 
        PdfFontBase font, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        DrawFieldFrame(canvas, field);
        // The rectangle is rebuilt from the X, Y and Size of wma(), so the text uses exactly the
        // field bounds and is not inset by the border.
        canvas.DrawString(text, font, field.wlw(), new RectangleF(new PointF(field.wma().X, field.wma().Y), field.wma().Size), format);
    }
    #endregion
    #region DrawTextFieldBody(PdfCanvas, FieldAppearance, string, PdfFontBase, PdfStringFormat)
    /// <summary>
    /// Paints a text field in four stages, and the order matters: background, border, text, and
    /// bevel bands last. Because the bevels are painted after the text, any text that reaches into
    /// the border area is covered by the bevel.
    /// </summary>
    public static void DrawTextFieldBody(PdfCanvas canvas, FieldAppearance field, string text, 
        PdfFontBase font, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        // Inset fields take their background from wlv(); every other style uses wlu().
        if (field.wlx() == PdfBorderStyle.Inset)
        {
            canvas.DrawRectangle(field.wlv(), field.wma());
        }
        else
        {
            canvas.DrawRectangle(field.wlu(), field.wma());
        }
        DrawBorder(canvas, field.wma(), field.wly(), field.wlx(), field.wlz());
        // The text box starts at the border width itself and is reduced by one border width in
        // each dimension. For example, bounds of 100×20 with a width of 1 give (1, 1, 99, 19).
        float x = field.wlz();
        float y = field.wlz();
        float width = field.wma().Size.Width - field.wlz();
        RectangleF bounds = field.wma();
        RectangleF rectangleF = new RectangleF(x, y, width, bounds.Size.Height - field.wlz());
        canvas.DrawString(text, font, field.wlw(), rectangleF, format);
        // Beveled uses the wlv() brush top-left and white bottom-right, and Inset uses gray over
        // silver. Any other style, including Solid and Underline, still gets a top-left band in
        // the wlv() brush.
        switch (field.wlx())
        {
            case PdfBorderStyle.Beveled:
            {
                DrawTopLeftBevel(canvas, field.wma(), field.wlz(), field.wlv());
                DrawBottomRightBevel(canvas, field.wma(), field.wlz(), GetWhiteBrush());
                break;
            }
            case PdfBorderStyle.Inset:
            {
                DrawTopLeftBevel(canvas, field.wma(), field.wlz(), GetGrayBrush());
                DrawBottomRightBevel(canvas, field.wma(), field.wlz(), GetSilverBrush());
                break;
            }
            default:
            {
                DrawTopLeftBevel(canvas, field.wma(), field.wlz(), field.wlv());
                break;
            }
        }
    }
    #endregion
    #region DrawListItems(PdfCanvas, FieldAppearance, PdfListFieldItemCollection, int[], PdfFontBase, PdfStringFormat)
    /// <summary>
    /// Draws the frame, then one line per item stacked by font size, highlighting every item whose
    /// index appears in selectedIndexes. Item text falls back to Value when Text is null. Here
    /// selectedIndexes must be non-null, because its Length is read for every item.
    /// </summary>
    public static void DrawListItems(PdfCanvas canvas, FieldAppearance field, PdfListFieldItemCollection items, 
        int[] selectedIndexes, PdfFontBase font, PdfStringFormat format)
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
        DrawFieldFrame(canvas, field);
        int count = items.Count;
        for (int index = 0; index < count; index++)
        {
            PdfListFieldItem item = items[index];
            PointF location = PointF.Empty;
            float borderWidth = field.wlz();
            float doubleBorderWidth = 2f * borderWidth;
            // Inset and Beveled borders are framed and add extra bevel bands, so item placement
            // steps further in for them.
            bool framed = field.wlx() == PdfBorderStyle.Inset || field.wlx() == PdfBorderStyle.Beveled;
            if (!framed)
            {
                // With a border width of 1 and a font size of 10, an unframed item 2 sits at x = 2
                // and y = 3·1 + 2·10 = 23. A framed item 2 sits at x = 4 and y = 4·1 + 20 = 24.
                location.X = doubleBorderWidth;
                location.Y = (index + 1) * borderWidth + font.Size * index;
            }
            else
            {
                location.X = 2f * doubleBorderWidth;
                location.Y = (index + 2) * borderWidth + font.Size * index;
            }
            PdfBrush brush = field.wlw();
            RectangleF bounds = field.wma();
            float width = bounds.Width - doubleBorderWidth;
            RectangleF clip = bounds;
            // The clip keeps the full field width but trims the bottom by one border width, or by
            // two for framed styles, so the last rows do not paint over the bottom border. The
            // clip is set again on every pass of the loop.
            if (!framed)
            {
                clip.Height -= borderWidth;
            }
            else
            {
                clip.Height -= doubleBorderWidth;
            }
            canvas.SetClip(clip, PdfFillMode.Winding);
            bool selected = false;
            int[] numArray = selectedIndexes;
            // The scan does not stop at the first match, so duplicate indexes simply select the
            // same item again.
            for (int i = 0; i < numArray.Length; i++)
            {
                if (numArray[i] == index)
                {
                    selected = true;
                }
            }
            if (selected)
            {
                // The highlight bar starts one border width inside the left edge, or two when
                // framed. Its width is reduced by two or four border widths, and its height is
                // font.Height.
                float left = bounds.X + borderWidth;
                if (framed)
                {
                    left += borderWidth;
                    width -= doubleBorderWidth;
                }
                // The first brush fills the selection bar. The brush is then replaced so the
                // selected item's text is drawn in the second solid colour instead of the wlw()
                // brush.
                brush = new PdfSolidBrush(new PdfRGBColor(255, 51, 153, 255));
                canvas.DrawRectangle(brush, left, location.Y, width, font.Height);
                brush = new PdfSolidBrush(new PdfRGBColor(255, 255, 255, 255));
            }
            string itemText = item.Text != null ? item.Text : item.Value;
            // The text rectangle's width is the remaining width minus location.X, so the text is
            // clipped on the right by the same inset it is given on the left.
            canvas.DrawString(itemText, font, brush, new RectangleF(location.X, location.Y, width - location.X, font.Height), format);
        }
    }

    #endregion
    #region DrawCheckFieldValue(PdfCanvas, FieldAppearance, string, PdfCheckFieldState)
    /// <summary>
    /// Same as DrawCheckFieldWithFont with no font, so a checked glyph is drawn in ZapfDingbats
    /// sized from the field height.
    /// </summary>
    public static void DrawCheckFieldValue(PdfCanvas canvas, FieldAppearance field, string text, PdfCheckFieldState state)
    {
        DrawCheckFieldWithFont(canvas, field, text, state, null);
    }

    #endregion
    #region DrawCheckFieldWithFont(PdfCanvas, FieldAppearance, string, PdfCheckFieldState, PdfFontBase)
    /// <summary>
    /// Paints a square check box. The background and bevel depend on whether the state is one of
    /// the pressed pair, and text is drawn only for Checked and PressedChecked. A state outside the
    /// four listed cases gets no background fill but still goes through the border and the
    /// unpressed bevel branch.
    /// </summary>
    public static void DrawCheckFieldWithFont(PdfCanvas canvas, FieldAppearance field, string text, PdfCheckFieldState state, PdfFontBase font)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        if (text == null)
        {
            throw new ArgumentNullException("text");
        }
        switch (state)
        {
            case PdfCheckFieldState.Unchecked:
            case PdfCheckFieldState.Checked:
            {
                canvas.DrawRectangle(field.wlu(), field.wma());
                break;
            }
            case PdfCheckFieldState.PressedUnchecked:
            case PdfCheckFieldState.PressedChecked:
            {
                // When pressed, Beveled and Underline keep the normal wlu() background, and other
                // styles switch to wlv().
                if (field.wlx() == PdfBorderStyle.Beveled || field.wlx() == PdfBorderStyle.Underline)
                {
                    canvas.DrawRectangle(field.wlu(), field.wma());
                }
                else
                {
                    canvas.DrawRectangle(field.wlv(), field.wma());
                }
                break;
            }
        }
        DrawBorder(canvas, field.wma(), field.wly(), field.wlx(), field.wlz());
        // Pressed states swap the bevel colours. Beveled becomes wlv() top-left over white, and
        // Inset becomes black over white. Unpressed Beveled is white over wlv(), and unpressed
        // Inset is gray over silver. Other styles get no bevel at all.
        if (state == PdfCheckFieldState.PressedChecked || state == PdfCheckFieldState.PressedUnchecked)
        {
            switch (field.wlx())
            {
                case PdfBorderStyle.Beveled:
                {
                    DrawTopLeftBevel(canvas, field.wma(), field.wlz(), field.wlv());
                    DrawBottomRightBevel(canvas, field.wma(), field.wlz(), GetWhiteBrush());
                    break;
                }
                case PdfBorderStyle.Inset:
                {
                    DrawTopLeftBevel(canvas, field.wma(), field.wlz(), GetBlackBrush());
                    DrawBottomRightBevel(canvas, field.wma(), field.wlz(), GetWhiteBrush());
                    break;
                }
            }
        }
        else
        {
            switch (field.wlx())
            {
                case PdfBorderStyle.Beveled:
                {
                    DrawTopLeftBevel(canvas, field.wma(), field.wlz(), GetWhiteBrush());
                    DrawBottomRightBevel(canvas, field.wma(), field.wlz(), field.wlv());
                    break;
                }
                case PdfBorderStyle.Inset:
                {
                    DrawTopLeftBevel(canvas, field.wma(), field.wlz(), GetGrayBrush());
                    DrawBottomRightBevel(canvas, field.wma(), field.wlz(), GetSilverBrush());
                    break;
                }
            }
        }
        if (state != PdfCheckFieldState.Checked && state != PdfCheckFieldState.PressedChecked)
        {
            return;
        }
        // Without a font, the glyph size is 40% of the field height, truncated to a whole number.
        // A height of 20 gives size 8, and a height under 2.5 gives size 0.
        if (font == null)
        {
            int size = (int)(field.wma().Height * 0.4);
            font = new PdfFont(PdfFontFamily.ZapfDingbats, (float)size);
        }
        canvas.DrawString(text, font, field.wlw(), field.wma(), GetCenterFormat());
    }
    #endregion
    #region DrawFieldFrameSafe(PdfCanvas, FieldAppearance)
    /// <summary>
    /// Checks canvas and field for null and then draws the same background, border and bevel frame
    /// used by the other methods, with no text.
    /// </summary>
    public static void DrawFieldFrameSafe(PdfCanvas canvas, FieldAppearance field)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        DrawFieldFrame(canvas, field);
    }
    #endregion
    #region DrawCheckButtonState(PdfCanvas, FieldAppearance, string, PdfCheckFieldState)
    /// <summary>
    /// Round counterpart of DrawCheckFieldWithFont, using an ellipse fill, an ellipse border and
    /// arc bevels. Here canvas, field and text are not null-checked.
    /// </summary>
    public static void DrawCheckButtonState(PdfCanvas canvas, FieldAppearance field, string text, PdfCheckFieldState state)
    {
        switch (state)
        {
            case PdfCheckFieldState.Unchecked:
            case PdfCheckFieldState.Checked:
            {
                canvas.DrawEllipse(field.wlu(), field.wma());
                break;
            }
            case PdfCheckFieldState.PressedUnchecked:
            case PdfCheckFieldState.PressedChecked:
            {
                // The background choice matches the square check box: pressed fields switch to
                // wlv() unless the style is Beveled or Underline.
                if (field.wlx() == PdfBorderStyle.Beveled || field.wlx() == PdfBorderStyle.Underline)
                {
                    canvas.DrawEllipse(field.wlu(), field.wma());
                }
                else
                {
                    canvas.DrawEllipse(field.wlv(), field.wma());
                }
                break;
            }
        }
        DrawEllipseBorder(canvas, field.wma(), field.wly(), field.wlz());
        DrawRoundBevel(canvas, field, state);
        if (state != PdfCheckFieldState.Checked && state != PdfCheckFieldState.PressedChecked)
        {
            return;
        }
        // The glyph height leaves room for the border. For framed styles it subtracts four border
        // widths, otherwise two, then divides by 1.5. For example, a 20-high Beveled field with
        // width 1 gives (20 − 4) / 1.5 ≈ 10.67.
        float height;
        switch (field.wlx())
        {
            case PdfBorderStyle.Beveled:
            case PdfBorderStyle.Inset:
            {
                height = (field.wma().Height - 4f * field.wlz()) / 1.5f;
                break;
            }
            default:
            {
                height = (field.wma().Height - 2f * field.wlz()) / 1.5f;
                break;
            }
        }
        // An empty field rectangle forces a zero font size, so the glyph takes no space.
        if (field.wma() == RectangleF.Empty)
        {
            height = 0f;
        }
        PdfFontBase font = new PdfFont(PdfFontFamily.ZapfDingbats, height);
        canvas.DrawString(text, font, field.wlw(), field.wma(), GetCenterFormat());
    }
    #endregion
    #region InsetFieldRect(PdfCanvas, FieldAppearance)
    /// <summary>
    /// Draws the standard frame, then computes a horizontally inset copy of the bounds in a local
    /// variable. Framed styles shrink it by four border widths per side, others by two. Nothing is
    /// returned and field is not changed, so callers see only the frame.
    /// </summary>
    public static void InsetFieldRect(PdfCanvas canvas, FieldAppearance field)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        DrawFieldFrame(canvas, field);
        RectangleF bounds = field.wma();
        if (field.wlx() == PdfBorderStyle.Beveled || field.wlx() == PdfBorderStyle.Inset)
        {
            bounds.X += 4f * field.wlz();
            bounds.Width = bounds.Width - 8f * field.wlz();
            return;
        }
        bounds.X += 2f * field.wlz();
        bounds.Width = bounds.Width - 4f * field.wlz();
    }
    #endregion
    #region DrawBorder(PdfCanvas, RectangleF, PdfPen, PdfBorderStyle, float)
    /// <summary>
    /// Does nothing when the pen is null, the width is zero, negative or NaN, or the pen colour is
    /// empty. The !(width &gt; 0f) form also rejects NaN.
    /// </summary>
    private static void DrawBorder(PdfCanvas canvas, RectangleF bounds, 
        PdfPen pen, PdfBorderStyle style, float width)
    {
        if (pen == null)
        {
            return;
        }
        if (!(width > 0f))
        {
            return;
        }
        if (pen.Color.IsEmpty)
        {
            return;
        }
        // The stroke is centred on the path, so the rectangle is pulled in by half the width on
        // each side to keep the whole stroke inside the bounds. For example, bounds (0, 0, 100,
        // 20) with width 2 are stroked as (1, 1, 98, 18).
        if (style != PdfBorderStyle.Underline)
        {
            RectangleF rectangleF = new RectangleF(bounds.X + width / 2f, bounds.Y + width / 2f, bounds.Width - width, bounds.Height - width);
            canvas.DrawRectangle(pen, rectangleF);
            return;
        }
        // Underline draws only a bottom line, raised by half the width. With a height of 20 and a
        // width of 2, it is drawn at y = 19 across the full width.
        canvas.DrawLine(pen, bounds.X, bounds.Y + bounds.Height - width / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height - width / 2f);
    }
    #endregion
    #region DrawEllipseBorder(PdfCanvas, RectangleF, PdfPen, float)
    /// <summary>
    /// Strokes the ellipse inset by half the pen width, like the rectangular border, and skips an
    /// empty rectangle. Unlike DrawBorder, it does not check the pen for null or empty colour.
    /// </summary>
    private static void DrawEllipseBorder(PdfCanvas canvas, RectangleF bounds, PdfPen pen, float width)
    {
        RectangleF item = bounds;
        if (item != RectangleF.Empty)
        {
            item = new RectangleF(bounds.X + width / 2f, bounds.Y + width / 2f, bounds.Width - width, bounds.Height - width);
            canvas.DrawEllipse(pen, item);
        }
    }

    #endregion
    #region DrawFieldFrame(PdfCanvas, FieldAppearance)
    /// <summary>
    /// Shared frame used by DrawTextValue, DrawListItems, DrawFieldFrameSafe and InsetFieldRect,
    /// with no argument checks. It fills with wlu() and draws the border. Inset then gets gray over
    /// silver bevels and Beveled gets white over wlv(); other styles get no bevel.
    /// </summary>
    private static void DrawFieldFrame(PdfCanvas canvas, FieldAppearance field)
    {
        canvas.DrawRectangle(field.wlu(), field.wma());
        DrawBorder(canvas, field.wma(), field.wly(), field.wlx(), field.wlz());
        switch (field.wlx())
        {
            case PdfBorderStyle.Inset:
            {
                DrawTopLeftBevel(canvas, field.wma(), field.wlz(), GetGrayBrush());
                DrawBottomRightBevel(canvas, field.wma(), field.wlz(), GetSilverBrush());
                break;
            }
            case PdfBorderStyle.Beveled:
            {
                DrawTopLeftBevel(canvas, field.wma(), field.wlz(), GetWhiteBrush());
                DrawBottomRightBevel(canvas, field.wma(), field.wlz(), field.wlv());
                break;
            }
        }
    }
    #endregion
    #region DrawTopLeftBevel(PdfCanvas, RectangleF, float, PdfBrush)
    /// <summary>
    /// Fills an L-shaped band between the rectangle inset by width and the rectangle inset by
    /// 2·width. The band runs down the left side and across the top, meeting the bottom-right band
    /// at the two diagonal corners.
    /// </summary>
    private static void DrawTopLeftBevel(PdfCanvas canvas, RectangleF bounds, float width, PdfBrush brush)
    {
        PdfPath path = new PdfPath();
        PointF[] points = new PointF[6];
        points[0] = new PointF(bounds.X + width, bounds.Y + width);
        points[1] = new PointF(bounds.X + width, bounds.Bottom - width);
        points[2] = new PointF(bounds.X + 2f * width, bounds.Bottom - 2f * width);
        points[3] = new PointF(bounds.X + 2f * width, bounds.Y + 2f * width);
        points[4] = new PointF(bounds.Right - 2f * width, bounds.Y + 2f * width);
        points[5] = new PointF(bounds.Right - width, bounds.Y + width);
        path.AddPolygon(points);
        canvas.DrawPath(brush, path);
    }
    #endregion
    #region DrawBottomRightBevel(PdfCanvas, RectangleF, float, PdfBrush)
    /// <summary>
    /// Mirror of the top-left band, filling the bottom and right sides between the width and
    /// 2·width insets. The point built from X + Width equals Right, so the shape closes on the same
    /// corners as the top-left band.
    /// </summary>
    private static void DrawBottomRightBevel(PdfCanvas canvas, RectangleF bounds, float width, PdfBrush brush)
    {
        PdfPath path = new PdfPath();
        PointF[] points = new PointF[6];
        points[0] = new PointF(bounds.X + width, bounds.Bottom - width);
        points[1] = new PointF(bounds.X + 2f * width, bounds.Bottom - 2f * width);
        points[2] = new PointF(bounds.Right - 2f * width, bounds.Bottom - 2f * width);
        points[3] = new PointF(bounds.Right - 2f * width, bounds.Y + 2f * width);
        points[4] = new PointF(bounds.X + bounds.Width - width, bounds.Y + width);
        points[5] = new PointF(bounds.Right - width, bounds.Bottom - width);
        path.AddPolygon(points);
        canvas.DrawPath(brush, path);
    }
    #endregion
    #region DrawRoundBevel(PdfCanvas, FieldAppearance, PdfCheckFieldState)
    /// <summary>
    /// Draws a two-colour ring just inside the ellipse border for Beveled and Inset styles. wlv()
    /// must be a PdfSolidBrush, or the cast throws, because Inset uses its colour. Other styles,
    /// and states outside the four listed, leave a pen null and return without drawing.
    /// </summary>
    private static void DrawRoundBevel(PdfCanvas canvas, FieldAppearance field, PdfCheckFieldState state)
    {
        float borderWidth = field.wlz();
        RectangleF bounds = field.wma();
        // Inflating by −1.5 widths shrinks each side by 1.5 border widths. A 20×20 field with
        // width 1 becomes 17×17, offset by 1.5, which places the ring inside the stroked border.
        bounds.Inflate(-1.5f * borderWidth, -1.5f * borderWidth);
        PdfPen topLeftPen = null;
        PdfPen bottomRightPen = null;
        PdfSolidBrush backBrush = (PdfSolidBrush)field.wlv();
        PdfRGBColor color = backBrush.Color;
        PdfBorderStyle style = field.wlx();
        if (style == PdfBorderStyle.Beveled)
        {
            if (state == PdfCheckFieldState.Unchecked || state == PdfCheckFieldState.Checked)
            {
                topLeftPen = GetPen(new PdfRGBColor(byte.MaxValue, 128, 128, 128), borderWidth);
                bottomRightPen = GetPen(new PdfRGBColor(byte.MaxValue, 192, 192, 192), borderWidth);
            }
            else if (state == PdfCheckFieldState.PressedUnchecked || state == PdfCheckFieldState.PressedChecked)
            {
                topLeftPen = GetPen(new PdfRGBColor(0, 0, 0), borderWidth);
                bottomRightPen = GetPen(new PdfRGBColor(0, 0, 0), borderWidth);
            }
        }
        else if (style == PdfBorderStyle.Inset)
        {
            if (state == PdfCheckFieldState.Unchecked || state == PdfCheckFieldState.Checked)
            {
                topLeftPen = GetPen(new PdfRGBColor(byte.MaxValue, byte.MaxValue, byte.MaxValue), borderWidth);
                bottomRightPen = GetPen(color, borderWidth);
            }
            else if (state == PdfCheckFieldState.PressedUnchecked || state == PdfCheckFieldState.PressedChecked)
            {
                topLeftPen = GetPen(color, borderWidth);
                bottomRightPen = GetPen(new PdfRGBColor(byte.MaxValue, byte.MaxValue, byte.MaxValue), borderWidth);
            }
        }
        if (topLeftPen == null || bottomRightPen == null)
        {
            return;
        }
        // Two 180-degree arcs starting at 135 and −45 degrees together cover the whole ellipse,
        // one half per pen.
        canvas.DrawArc(topLeftPen, bounds, 135f, 180f);
        canvas.DrawArc(bottomRightPen, bounds, -45f, 180f);
    }
    #endregion
    #region GetPen(PdfRGBColor, float)
    /// <summary>
    /// Returns the cached pen for this colour and width, creating and storing it under the lock on
    /// first request. The key comes from the colour's string form and the width, so pens whose
    /// colours format the same share one entry.
    /// </summary>
    private static PdfPen GetPen(PdfRGBColor color, float width)
    {
        PdfPen pdfPen;
        string str = string.Format("{0}/{1}", color, width);
        lock (penCache)
        {
            if (!penCache.ContainsKey(str))
            {
                pdfPen = new PdfPen(color, width);
                penCache[str] = pdfPen;
            }
            else
            {
                pdfPen = penCache[str];
            }
        }
        return pdfPen;
    }
    #endregion
    #region GetWhiteBrush
    /// <summary>
    /// Each brush getter takes the same lock as the pen cache, so the brush fields are set at most
    /// once even when several threads ask at the same time.
    /// </summary>
    private static PdfBrush GetWhiteBrush()
    {
        lock (penCache)
        {
            if (FieldAppearancePainter.whiteBrush == null)
            {
                FieldAppearancePainter.whiteBrush = PdfBrushes.White;
            }
            return FieldAppearancePainter.whiteBrush;
        }
    }

    #endregion
    #region GetBlackBrush
    private static PdfBrush GetBlackBrush()
    {
        lock (penCache)
        {
            if (FieldAppearancePainter.blackBrush == null)
            {
                FieldAppearancePainter.blackBrush = PdfBrushes.Black;
            }
            return FieldAppearancePainter.blackBrush;
        }
    }

    #endregion
    #region GetGrayBrush
    private static PdfBrush GetGrayBrush()
    {
        lock (penCache)
        {
            if (FieldAppearancePainter.grayBrush == null)
            {
                FieldAppearancePainter.grayBrush = PdfBrushes.Gray;
            }
            return FieldAppearancePainter.grayBrush;
        }
    }

    #endregion
    #region GetSilverBrush
    private static PdfBrush GetSilverBrush()
    {
        lock (penCache)
        {
            if (FieldAppearancePainter.silverBrush == null)
            {
                FieldAppearancePainter.silverBrush = PdfBrushes.Silver;
            }
            return FieldAppearancePainter.silverBrush;
        }
    }

    #endregion
    #region GetCenterFormat
    /// <summary>
    /// Builds the centred, middle-aligned format once and returns the same instance to every
    /// caller, so callers must not change it.
    /// </summary>
    private static PdfStringFormat GetCenterFormat()
    {
        lock (penCache)
        {
            if (FieldAppearancePainter.centerFormat == null)
            {
                FieldAppearancePainter.centerFormat = new PdfStringFormat(LanvoDex.Graphics.PdfTextAlignment.Center, LanvoDex.Graphics.PdfVerticalAlignment.Middle);
            }
            return FieldAppearancePainter.centerFormat;
        }
    }
    #endregion
}
