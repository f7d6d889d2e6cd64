/*
 * Paints the appearance of form field widgets onto a PdfCanvas: background fills, borders, bevel
 * bands, text, list rows and check or round marks. Each public method checks its arguments and
 * then paints in layers: background first, then the pen border from DrawRectangleBorder, then
 * content and bevel bands, either directly or through DrawFieldFrame. The widget supplies every
 * brush, pen, width, style and rectangle through its accessor methods. Pens, the four named
 * brushes and the centred string format are static and shared by all calls, and each is created
 * lazily under a lock on the pens dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

/// <summary>
/// Stateless apart from the static caches below, so every method is static and may be called from
/// several threads.
/// </summary>
internal class FieldRenderer
{
    // Methods
    public static void DrawTextBox(PdfCanvas canvas, FieldWidget widget, string text, PdfFontBase font, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        if (widget == null)
        {
            throw new ArgumentNullException("");
        }
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        // Frame first, then text, so the text lands on top of the fill and border. The text
        // rectangle is the full widget rectangle with no inset for the border.
        DrawFieldFrame(canvas, widget);
        canvas.DrawString(text, font, widget.zkq(), new RectangleF(new PointF(widget.zku().X, widget.zku().Y), widget.zku().Size), format);
    }

    public static void DrawImageField(PdfCanvas canvas, FieldWidget widget, PdfImage image, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        if (widget == null)
        {
            throw new ArgumentNullException("");
        }
        if (image == null)
        {
            throw new ArgumentNullException("");
        }
        DrawFieldFrame(canvas, widget);
        // The format argument is not passed on: the image is scaled into the whole widget
        // rectangle.
        canvas.DrawImage(image, widget.zku());
    }

    public static void DrawFieldText(PdfCanvas canvas, FieldWidget widget, string text, PdfFontBase font, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        if (widget == null)
        {
            throw new ArgumentNullException("");
        }
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        // Inset widgets fill with the zkv() brush and all other styles fill with zko(), so the
        // inset face gets its own colour before the border goes on.
        if (widget.zkt() != PdfBorderStyle.Inset)
        {
            canvas.DrawRectangle(widget.zko(), widget.zku());
        }
        else
        {
            canvas.DrawRectangle(widget.zkv(), widget.zku());
        }
        DrawRectangleBorder(canvas, widget.zku(), widget.zks(), widget.zkt(), widget.zkr(), widget.zko());
        // The layout rectangle starts at (zkr, zkr) and does not add the widget's X and Y, so it
        // works in coordinates local to the widget. Example: width 1 and size 100x20 give (1, 1,
        // 99, 19).
        RectangleF layoutRectangle = new RectangleF(widget.zkr(), widget.zkr(), widget.zku().Size.Width - widget.zkr(), widget.zku().Size.Height - widget.zkr());
        canvas.DrawString(text, font, widget.zkq(), layoutRectangle, format);
        // Bevels are painted after the text, so where the two overlap the bevel band covers the
        // text.
        switch (widget.zkt())
        {
            case PdfBorderStyle.Beveled:
                DrawTopLeftBevel(canvas, widget.zku(), widget.zkr(), widget.zkv());
                DrawBottomRightBevel(canvas, widget.zku(), widget.zkr(), WhiteBrush);
                break;
            case PdfBorderStyle.Inset:
                DrawTopLeftBevel(canvas, widget.zku(), widget.zkr(), GrayBrush);
                DrawBottomRightBevel(canvas, widget.zku(), widget.zkr(), SilverBrush);
                break;
            default:
                // Styles other than Beveled and Inset still get a top-left band in the zkv() brush
                // but no bottom-right band.
                DrawTopLeftBevel(canvas, widget.zku(), widget.zkr(), widget.zkv());
                break;
        }
    }

    public static void DrawFormattedText(PdfCanvas canvas, FieldWidget widget, string text, PdfFontBase font, PdfStringFormat format, bool alignToLine, bool reserved)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        if (widget == null)
        {
            throw new ArgumentNullException("");
        }
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        // Unlike DrawFieldText, the frame and bevels are painted before the text, and the text
        // rectangle is then narrowed for the border.
        DrawFieldFrame(canvas, widget);
        RectangleF rect = widget.zku();
        // Beveled and Inset reserve two border widths per side and other styles reserve one. With
        // width 1 and X 0, beveled gives X 4 and width minus 8, while solid gives X 2 and width
        // minus 4.
        if (widget.zkt() == PdfBorderStyle.Beveled || widget.zkt() == PdfBorderStyle.Inset)
        {
            rect.X = rect.X + 4f * widget.zkr();
            rect.Width = rect.Width - 8f * widget.zkr();
        }
        else
        {
            rect.X = rect.X + 2f * widget.zkr();
            rect.Width = rect.Width - 4f * widget.zkr();
        }
        if (alignToLine)
        {
            // Line height is the format's LineSpacing unless the format is null or its spacing is
            // 0, in which case it is the font height.
            float lineHeight = (format == null || format.LineSpacing == 0f) ? font.Height : format.LineSpacing;
            bool isSubScript = format != null && format.SubSuperScript == PdfSubSuperScript.SubScript;
            float ascent = font.Metrics.xrt(format);
            float descent = font.Metrics.xru(format);
            // Subscript text is shifted by line height minus (font height plus descent), and all
            // other text by line height minus ascent. Example: line height 14 and ascent 10 give
            // an offset of 4.
            float offset = isSubScript ? lineHeight - (font.Height + descent) : lineHeight - ascent;
            // A rectangle at the origin has its Y sign-flipped around the offset instead of being
            // moved down by it.
            if (rect.Location != PointF.Empty)
            {
                rect.Y += offset;
            }
            else
            {
                rect.Y = -(rect.Y - offset);
            }
        }
        bool isRotated = false;
        PdfDictionary rotation = null;
        // Rotation is only looked for when the canvas has both a layer and a page. isRotated is
        // set when kla reports "Rotate" on the page dictionary, or, failing that, on the
        // dictionary reached through kkq and ambg.
        if (canvas.Layer != null && canvas.Page != null)
        {
            if (canvas.Page.Dictionary.kla("Rotate"))
            {
                isRotated = true;
            }
            else
            {
                rotation = new PdfDictionary();
                rotation = (canvas.Page.Dictionary.kkq("Rotate") as PdfReference).ambg() as PdfDictionary;
                if (rotation != null && rotation.kla("Rotate"))
                {
                    isRotated = true;
                }
            }
        }
        // Rotated drawing needs both a positive zkp() angle and a rotated page. Any positive angle
        // rotates the text, but only 90, 180 and 270 also remap the rectangle.
        if (widget.zkp() > 0 && isRotated)
        {
            // The graphics state is saved so the translate and rotate below are undone by Restore
            // and do not leak into later drawing on the same canvas.
            PdfGraphicsState state = canvas.Save();
            if (widget.zkp() == 90 && rotation == null)
            {
                float x = rect.X;
                // For 90 degrees the rectangle is swapped into the rotated frame. Example: (10,
                // 20, 100, 30) on a page 800 high becomes X = 800 - 50 = 750, Y = 10, width 30,
                // height 100.
                rect.X = canvas.Size.Height - (rect.Y + rect.Height);
                rect.Y = x;
                float height = rect.Height;
                rect.Height = rect.Width;
                rect.Width = height;
                canvas.TranslateTransform(0f, canvas.Size.Height);
            }
            // For 180 degrees the rectangle is mirrored on both axes and the origin moves to the
            // far corner of the page.
            if (widget.zkp() == 180 && rotation == null)
            {
                rect.X = canvas.Size.Width - (rect.X + rect.Width);
                rect.Y = canvas.Size.Height - (rect.Y + rect.Height);
                canvas.TranslateTransform(canvas.Size.Width, canvas.Size.Height);
            }
            // For 270 degrees X takes the old Y, Y is measured back from the page width, and width
            // and height are swapped.
            if (widget.zkp() == 270 && rotation == null)
            {
                float x = rect.X;
                float y = rect.Y;
                rect.X = y;
                rect.Y = canvas.Size.Width - (x + rect.Width);
                float height = rect.Height;
                rect.Height = rect.Width;
                rect.Width = height;
                canvas.TranslateTransform(canvas.Size.Width, 0f);
            }
            canvas.RotateTransform(-widget.zkp());
            canvas.DrawString(text, font, widget.zkq(), rect, format);
            canvas.Restore(state);
            // The rotated path returns early, so the alignment nudge below only applies to
            // unrotated text.
            return;
        }
        if (format != null)
        {
            // Left-aligned text moves 1 point right and right-aligned text moves 1.5 points left.
            // Centred and other alignments are left where they are.
            switch (format.Alignment)
            {
                case PdfTextAlignment.Left:
                    rect.X += 1f;
                    break;
                case PdfTextAlignment.Right:
                    rect.X -= 1.5f;
                    break;
            }
        }
        canvas.DrawString(text, font, widget.zkq(), rect, format);
    }

    public static void DrawListItems(PdfCanvas canvas, FieldWidget widget, PdfListFieldItemCollection items, int[] selectedIndexes, PdfFontBase font, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        if (widget == null)
        {
            throw new ArgumentNullException("");
        }
        if (items == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        DrawFieldFrame(canvas, widget);
        int count = items.Count;
        for (int index = 0; index < count; index++)
        {
            PdfListFieldItem item = items[index];
            PointF location = PointF.Empty;
            // The border width is worked out again for each item. Solid borders always use 1.5,
            // whatever zkr() holds.
            float borderWidth = widget.zkr();
            if (widget.zkt() == PdfBorderStyle.Solid)
            {
                borderWidth = 1.5f;
            }
            float doubleWidth = 2f * borderWidth;
            bool isThick = widget.zkt() == PdfBorderStyle.Inset || widget.zkt() == PdfBorderStyle.Beveled;
            // Thick styles (Inset, Beveled) start text at four border widths from the left and
            // push rows down one extra width. With width 1 and font size 10, item 2 sits at (4,
            // 24) when thick and at (2, 23) otherwise.
            if (isThick)
            {
                location.X = 2f * doubleWidth;
                // Each row's Y comes from font.Size while the highlight and text box use
                // font.Height, so rows are spaced by size alone.
                location.Y = (index + 2) * borderWidth + font.Size * index;
            }
            else
            {
                location.X = doubleWidth;
                location.Y = (index + 1) * borderWidth + font.Size * index;
            }
            PdfBrush brush = widget.zkq();
            RectangleF bounds = widget.zku();
            float width = bounds.Width - doubleWidth;
            // The clip is the widget rectangle, shortened at the bottom by two widths for thick
            // styles or one otherwise, so rows past the bottom do not spill out.
            RectangleF clip = bounds;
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
            // An item counts as selected if its index appears anywhere in selectedIndexes.
            // Duplicates in the array have no extra effect.
            foreach (int selectedIndex in selectedIndexes)
            {
                if (selectedIndex == index)
                {
                    selected = true;
                }
            }
            if (selected)
            {
                // The highlight starts one border width inside the widget's left edge, or two for
                // thick styles. Thick styles also narrow it by a further two widths.
                float x = bounds.X + borderWidth;
                if (isThick)
                {
                    x += borderWidth;
                    width -= doubleWidth;
                }
                // Selected rows get a fixed fill colour behind them, and their text then switches
                // to a second fixed brush in place of zkq().
                brush = new PdfSolidBrush(new PdfRGBColor(byte.MaxValue, 0x99, 0xc1, 0xda));
                canvas.DrawRectangle(brush, x, location.Y, width, font.Height);
                brush = new PdfSolidBrush(new PdfRGBColor(byte.MaxValue, 0, 0, 0));
            }
            // Item text falls back to the item's Value when Text is null.
            string itemText = item.Text != null ? item.Text : item.Value;
            // The text box width is the inner width minus the text's left offset, so wider borders
            // also narrow the text.
            RectangleF itemBounds = new RectangleF(location.X, location.Y, width - location.X, font.Height);
            canvas.awyg(itemText, font, (PdfPen)null, brush, itemBounds, format);
        }
    }

    public static void DrawCheckBox(PdfCanvas canvas, FieldWidget widget, string text, PdfCheckFieldState state)
    {
        // Passes a null font, so a checked box gets the ZapfDingbats font sized from its height.
        DrawCheckBoxWithFont(canvas, widget, text, state, null);
    }

    public static void DrawCheckBoxWithFont(PdfCanvas canvas, FieldWidget widget, string text, PdfCheckFieldState state, PdfFontBase font)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        if (widget == null)
        {
            throw new ArgumentNullException("");
        }
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        // Released states fill with zko(). Pressed states fill with zkv(), except Beveled and
        // Underline styles, which keep zko().
        switch (state)
        {
            case PdfCheckFieldState.Unchecked:
            case PdfCheckFieldState.Checked:
                canvas.DrawRectangle(widget.zko(), widget.zku());
                break;

            case PdfCheckFieldState.PressedUnchecked:
            case PdfCheckFieldState.PressedChecked:
                if (widget.zkt() != PdfBorderStyle.Beveled && widget.zkt() != PdfBorderStyle.Underline)
                {
                    canvas.DrawRectangle(widget.zkv(), widget.zku());
                }
                else
                {
                    canvas.DrawRectangle(widget.zko(), widget.zku());
                }
                break;
        }
        DrawRectangleBorder(canvas, widget.zku(), widget.zks(), widget.zkt(), widget.zkr(), widget.zko());
        // Pressed states swap the bevel colours. Beveled puts zkv() at top-left and white at
        // bottom-right, while released Beveled does the reverse. Inset darkens to black and white
        // when pressed.
        if (state == PdfCheckFieldState.PressedChecked || state == PdfCheckFieldState.PressedUnchecked)
        {
            switch (widget.zkt())
            {
                case PdfBorderStyle.Beveled:
                    DrawTopLeftBevel(canvas, widget.zku(), widget.zkr(), widget.zkv());
                    DrawBottomRightBevel(canvas, widget.zku(), widget.zkr(), WhiteBrush);
                    break;
                case PdfBorderStyle.Inset:
                    DrawTopLeftBevel(canvas, widget.zku(), widget.zkr(), BlackBrush);
                    DrawBottomRightBevel(canvas, widget.zku(), widget.zkr(), WhiteBrush);
                    break;
            }
        }
        else
        {
            switch (widget.zkt())
            {
                case PdfBorderStyle.Beveled:
                    DrawTopLeftBevel(canvas, widget.zku(), widget.zkr(), WhiteBrush);
                    DrawBottomRightBevel(canvas, widget.zku(), widget.zkr(), widget.zkv());
                    break;
                case PdfBorderStyle.Inset:
                    DrawTopLeftBevel(canvas, widget.zku(), widget.zkr(), GrayBrush);
                    DrawBottomRightBevel(canvas, widget.zku(), widget.zkr(), SilverBrush);
                    break;
            }
        }
        switch (state)
        {
            case PdfCheckFieldState.Checked:
            case PdfCheckFieldState.PressedChecked:
                if (font == null)
                {
                    // The default mark font size is 40% of the widget height, truncated to an int.
                    // Example: height 20 gives size 8.
                    int fontSize = (int)(widget.zku().Height * 0.4);
                    font = new PdfFont(PdfFontFamily.ZapfDingbats, fontSize);
                }
                // The mark string is drawn only for checked states, centred both ways in the whole
                // widget rectangle.
                canvas.DrawString(text, font, widget.zkq(), widget.zku(), CenteredFormat);
                break;
        }
    }

    /// <summary>
    /// Round counterpart of DrawCheckBoxWithFont. It does no null checks, so null arguments fail
    /// inside the canvas or widget calls.
    /// </summary>
    public static void DrawCheckBoxCaption(PdfCanvas canvas, FieldWidget widget, string text, PdfCheckFieldState state)
    {
        switch (state)
        {
            case PdfCheckFieldState.Unchecked:
            case PdfCheckFieldState.Checked:
                canvas.DrawEllipse(widget.zko(), widget.zku());
                break;

            case PdfCheckFieldState.PressedUnchecked:
            case PdfCheckFieldState.PressedChecked:
                if (widget.zkt() != PdfBorderStyle.Beveled && widget.zkt() != PdfBorderStyle.Underline)
                {
                    canvas.DrawEllipse(widget.zkv(), widget.zku());
                }
                else
                {
                    canvas.DrawEllipse(widget.zko(), widget.zku());
                }
                break;
        }
        // The ellipse outline is stroked with the zks() pen and the shading arcs go on top of it.
        DrawEllipseBorder(canvas, widget.zku(), widget.zks(), widget.zkr());
        DrawRoundShadow(canvas, widget, state);
        switch (state)
        {
            case PdfCheckFieldState.Checked:
            case PdfCheckFieldState.PressedChecked:
                float fontSize = 0f;
                switch (widget.zkt())
                {
                    case PdfBorderStyle.Beveled:
                    case PdfBorderStyle.Inset:
                        // The mark size is the height minus the border allowance, divided by 1.5.
                        // Example: height 20 and width 1 give (20 - 4) / 1.5 ≈ 10.67 for Beveled
                        // and Inset, and (20 - 2) / 1.5 = 12 otherwise.
                        fontSize = (widget.zku().Height - 4f * widget.zkr()) / 1.5f;
                        break;

                    default:
                        fontSize = (widget.zku().Height - 2f * widget.zkr()) / 1.5f;
                        break;
                }
                // An empty rectangle forces font size 0.
                if (widget.zku() == RectangleF.Empty)
                {
                    fontSize = 0f;
                }
                PdfFontBase font = new PdfFont(PdfFontFamily.ZapfDingbats, fontSize);
                canvas.DrawString(text, font, widget.zkq(), widget.zku(), CenteredFormat);
                break;
        }
    }

    public static void DrawFieldBorder(PdfCanvas canvas, FieldWidget widget)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        if (widget == null)
        {
            throw new ArgumentNullException("");
        }
        // DrawFieldBorder and DrawInsetBorder have identical bodies: both check their arguments
        // and paint the full frame for the widget.
        DrawFieldFrame(canvas, widget);
    }

    public static void DrawInsetBorder(PdfCanvas canvas, FieldWidget widget)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        if (widget == null)
        {
            throw new ArgumentNullException("");
        }
        DrawFieldFrame(canvas, widget);
    }

    private static void DrawRoundShadow(PdfCanvas canvas, FieldWidget widget, PdfCheckFieldState state)
    {
        float dimension = widget.zkr();
        RectangleF bounds = widget.zku();
        // The arcs sit one and a half border widths inside the bounds on each side. Example: width
        // 2 shrinks each side by 3.
        bounds.Inflate(-1.5f * dimension, -1.5f * dimension);
        PdfPen darkPen = null;
        PdfPen lightPen = null;
        // The widget's zkv() brush must be a PdfSolidBrush, or this cast throws
        // InvalidCastException.
        PdfRGBColor color = ((PdfSolidBrush)widget.zkv()).Color;
        switch (widget.zkt())
        {
            case PdfBorderStyle.Beveled:
                switch (state)
                {
                    case PdfCheckFieldState.Unchecked:
                    case PdfCheckFieldState.Checked:
                        darkPen = GetPen(new PdfRGBColor(0xff, 0xff, 0xff), dimension);
                        lightPen = GetPen(color, dimension);
                        break;

                    case PdfCheckFieldState.PressedUnchecked:
                    case PdfCheckFieldState.PressedChecked:
                        darkPen = GetPen(color, dimension);
                        lightPen = GetPen(new PdfRGBColor(0xff, 0xff, 0xff), dimension);
                        break;
                }
                break;

            case PdfBorderStyle.Inset:
                switch (state)
                {
                    case PdfCheckFieldState.Unchecked:
                    case PdfCheckFieldState.Checked:
                        darkPen = GetPen(new PdfRGBColor(0xff, 0x80, 0x80, 0x80), dimension);
                        lightPen = GetPen(new PdfRGBColor(0xff, 0xc0, 0xc0, 0xc0), dimension);
                        break;

                    case PdfCheckFieldState.PressedUnchecked:
                    case PdfCheckFieldState.PressedChecked:
                        darkPen = GetPen(new PdfRGBColor(0, 0, 0), dimension);
                        lightPen = GetPen(new PdfRGBColor(0, 0, 0), dimension);
                        break;
                }
                break;
        }
        // Only Beveled and Inset styles set both pens. Other styles draw no arcs.
        if (darkPen != null && lightPen != null)
        {
            // The two arcs each span 180 degrees, from 135 and from -45, so together they split
            // the circle diagonally into two shaded halves.
            canvas.DrawArc(darkPen, bounds, 135f, 180f);
            canvas.DrawArc(lightPen, bounds, -45f, 180f);
        }
    }

    private static void DrawRectangleBorder(PdfCanvas canvas, RectangleF bounds, PdfPen pen, PdfBorderStyle borderStyle, float borderWidth, PdfBrush brush)
    {
        // Nothing is drawn when the pen is null, its colour is empty, or the width is zero or
        // negative.
        if (pen == null || !(borderWidth > 0f) || pen.Color.IsEmpty)
        {
            return;
        }
        if (borderStyle == PdfBorderStyle.Underline)
        {
            // Underline draws only a bottom line, raised half the width so the stroke stays
            // inside. Example: height 20 and width 2 put it at Y 19.
            canvas.DrawLine(pen, bounds.X, bounds.Y + bounds.Height - borderWidth / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height - borderWidth / 2f);
            return;
        }
        // The stroke is centred on an outline inset by half the width, so it stays within the
        // bounds. Example: (0, 0, 100, 20) with width 2 gives (1, 1, 98, 18).
        RectangleF rect = new RectangleF(bounds.X + borderWidth / 2f, bounds.Y + borderWidth / 2f, bounds.Width - borderWidth, bounds.Height - borderWidth);
        canvas.DrawRectangle(pen, brush, rect);
    }

    private static void DrawEllipseBorder(PdfCanvas canvas, RectangleF bounds, PdfPen pen, float borderWidth)
    {
        RectangleF rect = bounds;
        // An empty rectangle draws no outline.
        if (rect != RectangleF.Empty)
        {
            rect = new RectangleF(bounds.X + borderWidth / 2f, bounds.Y + borderWidth / 2f, bounds.Width - borderWidth, bounds.Height - borderWidth);
            canvas.DrawEllipse(pen, rect);
        }
    }

    private static void DrawFieldFrame(PdfCanvas canvas, FieldWidget widget)
    {
        // The background depends on the widget type. Buttons, check boxes, radio buttons and combo
        // boxes are always filled. Text fields are filled only when zkw() is true. List boxes are
        // first stroked with the zks() pen and then optionally filled. Other types get no
        // background.
        switch (widget.zkx())
        {
            case PdfFieldWidgetTypes.PushButton:
            case PdfFieldWidgetTypes.CheckBox:
            case PdfFieldWidgetTypes.RadioButton:
            case PdfFieldWidgetTypes.ComboBox:
                canvas.DrawRectangle(widget.zko(), widget.zku());
                break;

            case PdfFieldWidgetTypes.TextField:
                if (widget.zkw())
                {
                    canvas.DrawRectangle(widget.zko(), widget.zku());
                }
                break;

            case PdfFieldWidgetTypes.ListBox:
                canvas.DrawRectangle(widget.zks(), widget.zku());
                if (widget.zkw())
                {
                    canvas.DrawRectangle(widget.zko(), widget.zku());
                }
                break;
        }
        DrawRectangleBorder(canvas, widget.zku(), widget.zks(), widget.zkt(), widget.zkr(), widget.zko());
        // Released bevels: Beveled is light at top-left and zkv() at bottom-right, and Inset is
        // gray over silver.
        switch (widget.zkt())
        {
            case PdfBorderStyle.Beveled:
                DrawTopLeftBevel(canvas, widget.zku(), widget.zkr(), WhiteBrush);
                DrawBottomRightBevel(canvas, widget.zku(), widget.zkr(), widget.zkv());
                break;

            case PdfBorderStyle.Inset:
                DrawTopLeftBevel(canvas, widget.zku(), widget.zkr(), GrayBrush);
                DrawBottomRightBevel(canvas, widget.zku(), widget.zkr(), SilverBrush);
                break;
        }
    }

    private static void DrawTopLeftBevel(PdfCanvas canvas, RectangleF bounds, float width, PdfBrush brush)
    {
        PdfPath path = new PdfPath();
        // Six points make an L-shaped band along the left and top edges, between insets of one and
        // two widths, with mitred ends at the bottom-left and top-right.
        PointF[] points = new PointF[] { new PointF(bounds.X + width, bounds.Y + width), new PointF(bounds.X + width, bounds.Bottom - width), new PointF(bounds.X + (2f * width), bounds.Bottom - (2f * width)), new PointF(bounds.X + (2f * width), bounds.Y + (2f * width)), new PointF(bounds.Right - (2f * width), bounds.Y + (2f * width)), new PointF(bounds.Right - width, bounds.Y + width) };
        path.AddPolygon(points);
        canvas.DrawPath(brush, path);
    }

    private static void DrawBottomRightBevel(PdfCanvas canvas, RectangleF bounds, float width, PdfBrush brush)
    {
        PdfPath path = new PdfPath();
        // Mirror of the top-left band: an L along the bottom and right edges, between the same one
        // and two width insets.
        PointF[] points = new PointF[] { new PointF(bounds.X + width, bounds.Bottom - width), new PointF(bounds.X + (2f * width), bounds.Bottom - (2f * width)), new PointF(bounds.Right - (2f * width), bounds.Bottom - (2f * width)), new PointF(bounds.Right - (2f * width), bounds.Y + (2f * width)), new PointF(bounds.X + bounds.Width - width, bounds.Y + width), new PointF(bounds.Right - width, bounds.Bottom - width) };
        path.AddPolygon(points);
        canvas.DrawPath(brush, path);
    }

    private static PdfPen GetPen(PdfRGBColor color, float width)
    {
        // The pens dictionary doubles as the lock for every lazily created static member here, so
        // no two of them are created at the same time.
        lock (pens)
        {
            // Pens are cached under a key made from the colour's string form and the width. A
            // later call whose colour and width give the same key gets the same pen instance back.
            string penKey = string.Format("{0}-{1}", color, width);
            PdfPen pen = pens.ContainsKey(penKey) ? pens[penKey] : null;
            if (pen == null)
            {
                pen = new PdfPen(color, width);
                pens[penKey] = pen;
            }
            return pen;
        }
    }

    // Properties
    private static PdfBrush WhiteBrush
    {
        get
        {
            lock (pens)
            {
                if (whiteBrush == null)
                {
                    // Filled on the first read and reused after that. BlackBrush, GrayBrush and
                    // SilverBrush follow the same pattern below.
                    whiteBrush = PdfBrushes.White;
                }
                return whiteBrush;
            }
        }
    }

    private static PdfBrush BlackBrush
    {
        get
        {
            lock (pens)
            {
                if (blackBrush == null)
                {
                    blackBrush = PdfBrushes.Black;
                }
                return blackBrush;
            }
        }
    }

    private static PdfBrush GrayBrush
    {
        get
        {
            lock (pens)
            {
                if (grayBrush == null)
                {
                    grayBrush = PdfBrushes.Gray;
                }
                return grayBrush;
            }
        }
    }

    private static PdfBrush SilverBrush
    {
        get
        {
            lock (pens)
            {
                if (silverBrush == null)
                {
                    silverBrush = PdfBrushes.Silver;
                }
                return silverBrush;
            }
        }
    }

    private static PdfStringFormat CenteredFormat
    {
        get
        {
            lock (pens)
            {
                if (centeredFormat == null)
                {
                    // Centres check marks in both directions. It is shared by every call, so it
                    // must not be changed after it is created.
                    centeredFormat = new PdfStringFormat(PdfTextAlignment.Center, PdfVerticalAlignment.Middle);
                }
                return centeredFormat;
            }
        }
    }

    // Fields
    private static PdfBrush whiteBrush;
    private static PdfBrush blackBrush;
    private static PdfBrush silverBrush;
    private static PdfBrush grayBrush;
    /// <summary>
    /// Pen cache keyed by colour and width. It is also the lock object for every lazily set static
    /// field here.
    /// </summary>
    private static Dictionary<string, PdfPen> pens = new Dictionary<string, PdfPen>();
    private static PdfStringFormat centeredFormat;
}
