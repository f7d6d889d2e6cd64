/*
 * Paints form-field widget appearances (text, rotated text, list, check box, radio button, image)
 * onto a PdfCanvas, taking bounds, brushes, pen, border style and line width from a FieldStyle.
 * Most public Draw methods check their arguments, then call DrawBackground, which fills by widget
 * type, strokes the border through DrawBorder and adds beveled or inset edges with
 * DrawTopLeftShadow and DrawBottomRightShadow; the content is drawn afterwards so it lies on top.
 * The standard brushes, a centered string format and a pen cache are static, created on first use,
 * and every one is guarded by the same lock on the pen dictionary. Check and radio states choose
 * fill and edge colors so that pressed widgets look sunken.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

/// <summary>
/// Holds only static members and no per-call state, so its methods can be called from any drawing
/// context without an instance.
/// </summary>
internal class WidgetRenderer
{
    /// <summary>
    /// Cached standard brush, null until its getter first runs; the four brush fields are read only
    /// through those getters.
    /// </summary>
    private static PdfBrush whiteBrush;
    private static PdfBrush blackBrush;
    private static PdfBrush silverBrush;
    private static PdfBrush grayBrush;
    /// <summary>
    /// Cache of pens keyed by "color,width" text, filled by GetPen; it is also the lock object for
    /// every lazy getter, so it must exist before any getter runs.
    /// </summary>
    private static Dictionary<string, PdfPen> pens_;
    private static PdfStringFormat centerFormat;

    /// <summary>
    /// Sets the cached brushes and format to null and builds the dictionary eagerly, so the lock
    /// target used by all getters is never null.
    /// </summary>
    static WidgetRenderer()
    {
        whiteBrush = null;
        blackBrush = null;
        silverBrush = null;
        grayBrush = null;
        pens_ = new Dictionary<string, PdfPen>();
        centerFormat = null;
    }

    /// <summary>
    /// Returns the white brush, storing PdfBrushes.White on first use under the shared lock; it is
    /// used for the light edge of beveled shadows.
    /// </summary>
    private static PdfBrush white_pen
    {
        get
        {
            lock (pens_)
            {
                if (whiteBrush == null)
                    whiteBrush = PdfBrushes.White;
                return whiteBrush;
            }
        }
    }

    /// <summary>
    /// Returns the black brush, created on first use; only the pressed inset check box uses it, for
    /// its top-left edge.
    /// </summary>
    private static PdfBrush black_pen
    {
        get
        {
            lock (pens_)
            {
                if (blackBrush == null)
                    blackBrush = PdfBrushes.Black;
                return blackBrush;
            }
        }
    }

    /// <summary>
    /// Returns the gray brush, created on first use; it is the dark top-left edge of the inset
    /// style.
    /// </summary>
    private static PdfBrush gray_pen
    {
        get
        {
            lock (pens_)
            {
                if (grayBrush == null)
                    grayBrush = PdfBrushes.Gray;
                return grayBrush;
            }
        }
    }

    /// <summary>
    /// Returns the silver brush, created on first use; it is the light bottom-right edge of the
    /// inset style.
    /// </summary>
    private static PdfBrush silver_pen
    {
        get
        {
            lock (pens_)
            {
                if (silverBrush == null)
                    silverBrush = PdfBrushes.Silver;
                return silverBrush;
            }
        }
    }

    /// <summary>
    /// 中心
    /// </summary>
    private static PdfStringFormat center_stringformat
    {
        // Built once with centered horizontal and middle vertical alignment, then shared by the
        // check box and radio button glyph drawing.
        get
        {
            lock (pens_)
            {
                if (centerFormat == null)
                    centerFormat = new PdfStringFormat(PdfTextAlignment.Center,
                        PdfVerticalAlignment.Middle);
                return centerFormat;
            }
        }
    }

    // *** Painting
    public static void DrawText(PdfCanvas canvas,
      FieldStyle style,
      string text,
      PdfFontBase font,
      PdfStringFormat format)
    {
        // Every argument except format is required; format is passed through to DrawString as it
        // is.
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不ƫ崨弨弨嬨", 2));
        if (style == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不ƫ崨弨弨嬨", 2));
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不ƫ崨弨弨", 2));
        if (font == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不ƫ崨弨弨", 2));
        // Background, border and edges go first so the text is painted over them.
        DrawBackground(canvas, style);
        // The text rectangle is the full style bounds, with no inset for the border.
        canvas.DrawString(text, font, style.StrokeBrush, new RectangleF(new PointF(style.Bounds.X, style.Bounds.Y), style.Bounds.Size), format);
    }

    public static void DrawImageField(PdfCanvas canvas,
      FieldStyle style,
      PdfImage image,
      PdfStringFormat format)
    {
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不愪崨弨弨崨滟崨嵨崨\u2b28漨崨\u38ac匨嫨崨尼刨弨崨伸嵨溡崨屨漨深漨崨", 13));
        if (style == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不愪崨弨弨崨滟崨嵨崨\u2b28漨崨\u38ac匨嫨崨尼刨弨崨伸嵨溡崨屨漨深漨崨", 13));
        if (image == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不愪崨弨弨崨滟崨嵨崨\u2b28漨崨\u38ac匨嫨崨尼刨弨崨伸嵨溡崨屨漨深漨崨", 13));
        // The image is drawn over the background, scaled into the whole of style.Bounds.
        DrawBackground(canvas, style);
        canvas.DrawImage(image, style.Bounds);
    }

    public static void DrawTextField(PdfCanvas canvas,
      FieldStyle style,
      string text,
      PdfFontBase font,
      PdfStringFormat format)
    {
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不讪崨弨弨崨巴嬨公嫨唨崨嶬嵨崨唨嵨崨", 19));
        if (style == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不讪崨弨弨崨巴嬨公嫨唨崨嶬嵨崨唨嵨崨", 19));
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不讪崨弨弨崨巴嬨公嫨唨崨嶬嵨崨唨嵨崨", 19));
        if (font == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不讪崨弨弨崨巴嬨公嫨唨崨嶬嵨崨唨嵨崨", 19));
        // An inset field is filled entirely with the shadow brush so it reads as recessed; every
        // other style uses the fill brush.
        if (style.BorderStyle != PdfBorderStyle.Inset)
            canvas.DrawRectangle(style.FillBrush, style.Bounds);
        else
            canvas.DrawRectangle(style.ShadowBrush, style.Bounds);
        // The border is stroked over that fill, with FillBrush passed as its inner fill.
        DrawBorder(canvas, style.Bounds, style.Pen, style.BorderStyle, style.LineWidth, style.FillBrush);
        // The text area starts at (LineWidth, LineWidth) from the canvas origin, not from
        // Bounds.X/Y, and shrinks by one line width. For example, a 100×20 field with LineWidth 1
        // gives (1, 1, 99, 19).
        RectangleF bounds = new RectangleF(style.LineWidth, style.LineWidth, style.Bounds.Size.Width - style.LineWidth, style.Bounds.Size.Height - style.LineWidth);
        canvas.DrawString(text, font, style.StrokeBrush, bounds, format);
        // The edges are drawn after the text. Beveled uses ShadowBrush top-left and white
        // bottom-right, inset uses gray and silver, and every other style gets only a top-left
        // edge in ShadowBrush.
        PdfBorderStyle borderstyle = style.BorderStyle;
        switch (borderstyle)
        {
            case PdfBorderStyle.Beveled:
                DrawTopLeftShadow(canvas, style.Bounds, style.LineWidth, style.ShadowBrush);
                DrawBottomRightShadow(canvas, style.Bounds, style.LineWidth, white_pen);
                break;
            case PdfBorderStyle.Inset:
                DrawTopLeftShadow(canvas, style.Bounds, style.LineWidth, gray_pen);
                DrawBottomRightShadow(canvas, style.Bounds, style.LineWidth, silver_pen);
                break;
            default:
                DrawTopLeftShadow(canvas, style.Bounds, style.LineWidth, style.ShadowBrush);
                break;
        }
    }

    /// <summary>
    /// Draws text inside horizontally padded bounds, optionally moves it down by a baseline-derived
    /// shift, and rotates it when style.Rotation is positive and the page dictionary check
    /// succeeds. Otherwise it gives left or right alignment a small nudge.
    /// </summary>
    public static void DrawRotatedText(PdfCanvas canvas,
      FieldStyle style,
      string text,
      PdfFontBase font,
      PdfStringFormat format,
      bool applyLineOffset,
      bool reserved)
    {
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不坪崨弨弨崨漩嬨嵨崨嵨嫨崨巴唨夨崨挬", 19));
        if (style == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不坪崨弨弨崨漩嬨嵨崨嵨嫨崨巴唨夨崨挬", 19));
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不坪崨弨弨崨漩嬨嵨崨嵨嫨崨巴唨夨崨挬", 19));
        if (font == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不坪崨弨弨崨漩嬨嵨崨嵨嫨崨巴唨夨崨挬", 19));
        DrawBackground(canvas, style);
        RectangleF bounds = style.Bounds;
        // Beveled and inset borders take 4×LineWidth on each side, other styles 2×LineWidth. For
        // example, X=10, W=100, LineWidth 1 and Beveled give X=14, W=92.
        if (style.BorderStyle == PdfBorderStyle.Beveled || style.BorderStyle == PdfBorderStyle.Inset)
        {
            bounds.X = bounds.X + 4f * style.LineWidth;
            bounds.Width = bounds.Width - 8f * style.LineWidth;
        }
        else
        {
            bounds.X = bounds.X + 2f * style.LineWidth;
            bounds.Width = bounds.Width - 4f * style.LineWidth;
        }
        if (applyLineOffset)
        {
            float lineHeight;
            // The line height is the format's LineSpacing when that is set and nonzero; with no
            // format or zero spacing it falls back to the font height.
            if (format != null && format.LineSpacing != 0f)
                lineHeight = format.LineSpacing;
            else
                lineHeight = font.Height;
            // Subscript text is shifted by the line height minus the font height plus the wxo
            // offset; other text is shifted by the line height minus the wxn offset. For example,
            // lineHeight 12 and a wxn result of 9 give a shift of 3.
            bool isSubScript = format != null && format.SubSuperScript == PdfSubSuperScript.SubScript;
            float metricOffset = font.Metrics.wxn(format);
            float lineOffset = font.Metrics.wxo(format);
            float shift;
            if (isSubScript)
                shift = lineHeight - (font.Height + lineOffset);
            else
                shift = lineHeight - metricOffset;
            // When the location is (0,0), the second branch gives Y = -(0 - shift) = shift, the
            // same value that adding would give.
            if (bounds.Location != PointF.Empty)
                bounds.Y += shift;
            else
                bounds.Y = -(bounds.Y - shift);
        }
        // Rotation is considered only when the canvas has both a layer and a page.
        // parentDictionary stays null when the page dictionary itself passes the jqv check, and
        // that null is what enables the bounds remapping below.
        bool hasRotation = false;
        PdfDictionary parentDictionary = null;
        if (canvas.Layer != null && canvas.Page != null)
        {
            if (canvas.Page.Dictionary.jqv(PdfNamedAction.b("", 19)))
            {
                hasRotation = true;
            }
            else
            {
                parentDictionary = (canvas.Page.Dictionary.jqk(PdfNamedAction.b("", 19)) as PdfReference).algz() as PdfDictionary;
                if (parentDictionary != null && parentDictionary.jqv(PdfNamedAction.b("", 19)))
                    hasRotation = true;
            }
        }
        // Saves the graphics state, remaps the bounds into rotated space and translates the origin
        // (only when parentDictionary is null), rotates, draws, then restores the state. The early
        // return skips the alignment nudge.
        if (style.Rotation > 0 && hasRotation)
        {
            PdfGraphicsState state = canvas.Save();
            if (style.Rotation == 90)
            {
                if (parentDictionary == null)
                {
                    // For 90°, x and y swap into the rotated frame and width and height trade
                    // places. With canvas height 800 and bounds (10,20,100,30): X = 800-50 = 750,
                    // Y = 10, W = 30, H = 100, and the origin moves to (0,800).
                    float x = bounds.X;
                    bounds.X = canvas.Size.Height - (bounds.Y + bounds.Height);
                    bounds.Y = x;
                    float height = bounds.Height;
                    bounds.Height = bounds.Width;
                    bounds.Width = height;
                    canvas.TranslateTransform(0f, canvas.Size.Height);
                }
            }
            else if (style.Rotation == 180)
            {
                if (parentDictionary == null)
                {
                    // For 180°, the bounds are mirrored in both axes. A 600×800 canvas with bounds
                    // (10,20,100,30) gives X = 600-110 = 490 and Y = 800-50 = 750, with the origin
                    // at (600,800).
                    bounds.X = canvas.Size.Width - (bounds.X + bounds.Width);
                    bounds.Y = canvas.Size.Height - (bounds.Y + bounds.Height);
                    canvas.TranslateTransform(canvas.Size.Width, canvas.Size.Height);
                }
            }
            else if (style.Rotation == 270)
            {
                if (parentDictionary == null)
                {
                    // For 270°, Y is computed with the original width before the swap. Bounds
                    // (10,20,100,30) on a canvas 600 wide give X = 20, Y = 600-110 = 490, W = 30,
                    // H = 100, with the origin at (600,0).
                    float x1 = bounds.X;
                    float y1 = bounds.Y;
                    bounds.X = y1;
                    bounds.Y = canvas.Size.Width - (x1 + bounds.Width);
                    float height1 = bounds.Height;
                    bounds.Height = bounds.Width;
                    bounds.Width = height1;
                    canvas.TranslateTransform(canvas.Size.Width, 0f);
                }
            }
            // The angle is negated so the text turns opposite to the page rotation that was
            // detected.
            canvas.RotateTransform(-style.Rotation);
            canvas.DrawString(text, font, style.StrokeBrush, bounds, format);
            canvas.Restore(state);
            return;
        }
        // Unrotated text reads format.Alignment here. Left text moves 1 unit right and right text
        // moves 1.5 units left; other alignments keep the padded bounds.
        switch (format.Alignment)
        {
            case PdfTextAlignment.Left:
                bounds.X += 1f;
                break;
            case PdfTextAlignment.Right:
                bounds.X -= 1.5f;
                break;
        }
        canvas.DrawString(text, font, style.StrokeBrush, bounds, format);
    }

    /// <summary>
    /// Draws every list item as one row below the previous one, highlighting any row whose index
    /// appears in selectedIndices.
    /// </summary>
    public static void DrawListItems(PdfCanvas canvas,
      FieldStyle style,
      PdfListFieldItemCollection items,
      int[] selectedIndices,
      PdfFontBase font,
      PdfStringFormat format)
    {
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不椪崨弨弨崨椨漨崨稬崨刨弨崨漩嬨嵨崨嵨嫨崨晬弨刨弨崨渨崨崨崨崨屬弨崨唨嵨崨嶬嵨崨崨刨唨弨崨压嬨娨嫨崨漨嵍崨唨嬨崨崨嶬弨崨渨嵨崨压嵨刨崨偬弨崨崨崨屬漨漨刨唨夨崨温烩\u0e28嵨崨崨崨炬嵨崨刨崨幨崨嵨崨崨崨崨温暩殬崨晬嵨嬨嵨崨崨屬焨崨刨压夨崨崨崨\u2f28嵨崨崨唨嵨崨椨弨弨崨偬不崨崨崨唨弨崨峬嬨娨嫨崨崨崨屬椩漨堨弨唨弨壩不崨崨崨刨焨頩烩嵨崨崨崨漩渨崨崨夨崨嵨嵨崨温崨复温夨崨娨夨嵨崨刨", 0));
        if (style == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不椪崨弨弨崨椨漨崨稬崨刨弨崨漩嬨嵨崨嵨嫨崨晬弨刨弨崨渨崨崨崨崨屬弨崨唨嵨崨嶬嵨崨崨刨唨弨崨压嬨娨嫨崨漨嵍崨唨嬨崨崨嶬弨崨渨嵨崨压嵨刨崨偬弨崨崨崨屬漨漨刨唨夨崨温烩\u0e28嵨崨崨崨炬嵨崨刨崨幨崨嵨崨崨崨崨温暩殬崨晬嵨嬨嵨崨崨屬焨崨刨压夨崨崨崨\u2f28嵨崨崨唨嵨崨椨弨弨崨偬不崨崨崨唨弨崨峬嬨娨嫨崨崨崨屬椩漨堨弨唨弨壩不崨崨崨刨焨頩烩嵨崨崨崨漩渨崨崨夨崨嵨嵨崨温崨复温夨崨娨夨嵨崨刨", 0));
        if (items == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不椪崨弨弨崨椨漨崨稬崨刨弨崨漩嬨嵨崨嵨嫨崨晬弨刨弨崨渨崨崨崨崨屬弨崨唨嵨崨嶬嵨崨崨刨唨弨崨压嬨娨嫨崨漨嵍崨唨嬨崨崨嶬弨崨渨嵨崨压嵨刨崨偬弨崨崨崨屬漨漨刨唨夨崨温烩\u0e28嵨崨崨崨炬嵨崨刨崨幨崨嵨崨崨崨崨温暩殬崨晬嵨嬨嵨崨崨屬焨崨刨压夨崨崨崨\u2f28嵨崨崨唨嵨崨椨弨弨崨偬不崨崨崨唨弨崨峬嬨娨嫨崨崨崨屬椩漨堨弨唨弨壩不崨崨崨刨焨頩烩嵨崨崨崨漩渨崨崨夨崨嵨嵨崨温崨复温夨崨娨夨嵨崨刨", 0));
        if (font == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不椪崨弨弨崨椨漨崨稬崨刨弨崨漩嬨嵨崨嵨嫨崨晬弨刨弨崨渨崨崨崨崨屬弨崨唨嵨崨嶬嵨崨崨刨唨弨崨压嬨娨嫨崨漨嵍崨唨嬨崨崨嶬弨崨渨嵨崨压嵨刨崨偬弨崨崨崨屬漨漨刨唨夨崨温烩\u0e28嵨崨崨崨炬嵨崨刨崨幨崨嵨崨崨崨崨温暩殬崨晬嵨嬨嵨崨崨屬焨崨刨压夨崨崨崨\u2f28嵨崨崨唨嵨崨椨弨弨崨偬不崨崨崨唨弨崨峬嬨娨嫨崨崨崨屬椩漨堨弨唨弨壩不崨崨崨刨焨頩烩嵨崨崨崨漩渨崨崨夨崨嵨嵨崨温崨复温夨崨娨夨嵨崨刨", 0));
        DrawBackground(canvas, style);
        int index = 0;
        for (int count = items.Count; index < count; ++index)
        {
            PdfListFieldItem pdfListFieldItem = items[index];
            PointF location = PointF.Empty;
            float borderWidth = style.LineWidth;
            // A Solid border uses a fixed 1.5 width for layout, whatever LineWidth is.
            if (style.BorderStyle == PdfBorderStyle.Solid)
                borderWidth = 1.5f;
            float doubleWidth = 2f * borderWidth;
            bool shadowed = style.BorderStyle == PdfBorderStyle.Inset || style.BorderStyle == PdfBorderStyle.Beveled;
            // Rows step by the font size plus one border width. With borderWidth 1 and font size
            // 10, unshadowed rows start at Y = 1, 12, 23 with X = 2; shadowed rows start at Y = 2,
            // 13, 24 with X = 4.
            if (!shadowed)
            {
                location.X = doubleWidth;
                location.Y = (index + 1) * borderWidth + font.Size * index;
            }
            else
            {
                location.X = 2f * doubleWidth;
                location.Y = (index + 2) * borderWidth + font.Size * index;
            }
            PdfBrush brush = style.StrokeBrush;
            // The clip is reset on each item to the field bounds, shortened by one border width
            // (two when shadowed), so row text cannot paint over the bottom border.
            RectangleF bounds = style.Bounds;
            float width = bounds.Width - doubleWidth;
            RectangleF clip = bounds;
            if (!shadowed)
                clip.Height -= borderWidth;
            else
                clip.Height -= doubleWidth;
            canvas.SetClip(clip, PdfFillMode.Winding);
            bool selected = false;
            // A linear scan over the whole array, so duplicate indices change nothing and an empty
            // array highlights no row.
            for (int position = 0; position < selectedIndices.Length; ++position)
            {
                if (selectedIndices[position] == index)
                    selected = true;
            }
            if (selected)
            {
                // The highlight begins just inside the left border, one more border width in when
                // shadowed, and is narrowed by the same amount. It is one font height tall at the
                // row's Y position.
                float x = bounds.X + borderWidth;
                if (shadowed)
                {
                    x += borderWidth;
                    width -= doubleWidth;
                }
                // A selected row gets a fixed highlight fill, and its text brush is swapped for a
                // fixed color in place of StrokeBrush.
                brush = new PdfSolidBrush(new PdfRGBColor((byte)255, (byte)153, (byte)193, (byte)218));
                canvas.DrawRectangle(brush, x, location.Y, width, font.Height);
                brush = new PdfSolidBrush(new PdfRGBColor((byte)255, (byte)0, (byte)0, (byte)0));
            }
            // The item's Text is shown when present; when Text is null, its Value is shown.
            string itemText = pdfListFieldItem.Text != null ? pdfListFieldItem.Text : pdfListFieldItem.Value;
            // Draws with no pen and the chosen brush, in a rectangle from the row's X position to
            // the field width less one double border width.
            canvas.ceb(itemText, font, (PdfPen)null, brush, new RectangleF(location.X, location.Y, width - location.X, font.Height), format);
        }
    }

    /// <summary>
    /// Passes a null font so the glyph font is sized from the bounds.
    /// </summary>
    public static void DrawCheckBox(PdfCanvas canvas, FieldStyle style, string text, PdfCheckFieldState state)
    {
        DrawCheckBoxWithFont(canvas, style, text, state, null);
    }

    public static void DrawCheckBoxWithFont(PdfCanvas canvas,
      FieldStyle style,
      string text,
      PdfCheckFieldState state,
      PdfFontBase font)
    {
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不宪崨弨弨崨刨崨夨漨刪弨崨唨票殬崨刨壩夨峬在彌喬屬在壨峬ᘨ崨崨⌬峚", 6));
        if (style == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不宪崨弨弨崨刨崨夨漨刪弨崨唨票殬崨刨壩夨峬在彌喬屬在壨峬ᘨ崨崨⌬峚", 6));
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不宪崨弨弨崨刨崨夨漨刪弨崨唨票殬崨刨壩夨峬在彌喬屬在壨峬ᘨ崨崨⌬峚", 6));
        // Pressed states use the shadow fill to look sunken, except for Beveled and Underline,
        // which keep the normal fill.
        switch (state)
        {
            case PdfCheckFieldState.Unchecked:
            case PdfCheckFieldState.Checked:
                canvas.DrawRectangle(style.FillBrush, style.Bounds);
                break;
            case PdfCheckFieldState.PressedUnchecked:
            case PdfCheckFieldState.PressedChecked:
                if (style.BorderStyle == PdfBorderStyle.Beveled || style.BorderStyle == PdfBorderStyle.Underline)
                    canvas.DrawRectangle(style.FillBrush, style.Bounds);
                else
                    canvas.DrawRectangle(style.ShadowBrush, style.Bounds);
                break;
        }
        DrawBorder(canvas, style.Bounds, style.Pen, style.BorderStyle, style.LineWidth, style.FillBrush);
        PdfBorderStyle borderStyle = style.BorderStyle;
        // In pressed states the beveled edge colors swap, and inset uses black and white. Solid
        // and Underline get no edges in any state.
        if (state == PdfCheckFieldState.PressedChecked || state == PdfCheckFieldState.PressedUnchecked)
        {
            switch (borderStyle)
            {
                case PdfBorderStyle.Beveled:
                    DrawTopLeftShadow(canvas, style.Bounds, style.LineWidth, style.ShadowBrush);
                    DrawBottomRightShadow(canvas, style.Bounds, style.LineWidth, white_pen);
                    break;
                case PdfBorderStyle.Inset:
                    DrawTopLeftShadow(canvas, style.Bounds, style.LineWidth, black_pen);
                    DrawBottomRightShadow(canvas, style.Bounds, style.LineWidth, white_pen);
                    break;
            }
        }
        else
        {
            switch (borderStyle)
            {
                case PdfBorderStyle.Beveled:
                    DrawTopLeftShadow(canvas, style.Bounds, style.LineWidth, white_pen);
                    DrawBottomRightShadow(canvas, style.Bounds, style.LineWidth, style.ShadowBrush);
                    break;
                case PdfBorderStyle.Inset:
                    DrawTopLeftShadow(canvas, style.Bounds, style.LineWidth, gray_pen);
                    DrawBottomRightShadow(canvas, style.Bounds, style.LineWidth, silver_pen);
                    break;
            }
        }
        if (state == PdfCheckFieldState.Checked || state == PdfCheckFieldState.PressedChecked)
        {
            // Without a caller font, a ZapfDingbats font is sized to 40% of the bounds height and
            // truncated to an int. For example, height 20 gives size 8, while any height under 2.5
            // gives 0.
            if (font == null)
            {
                RectangleF bounds = style.Bounds;
                int size = (int)(bounds.Height * 0.4);
                font = new PdfFont(PdfFontFamily.ZapfDingbats, size);
            }
            // The text is drawn as the mark glyph, centered in the box; unchecked states draw no
            // mark.
            canvas.DrawString(text, font, style.StrokeBrush, style.Bounds, center_stringformat);
        }
    }

    /// <summary>
    /// Draws only the background, border and edges, with no content.
    /// </summary>
    public static void DrawWidgetFrame(PdfCanvas canvas, FieldStyle style)
    {
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        if (style == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        DrawBackground(canvas, style);
    }

    /// <summary>
    /// Unlike the other public methods, it performs no argument checks. The ellipse fill follows
    /// the same pressed and normal rules as DrawCheckBoxWithFont.
    /// </summary>
    public static void DrawRadioButton(PdfCanvas canvas, FieldStyle style, string text, PdfCheckFieldState state)
    {
        switch (state)
        {
            case PdfCheckFieldState.Unchecked:
            case PdfCheckFieldState.Checked:
                canvas.DrawEllipse(style.FillBrush, style.Bounds);
                break;
            case PdfCheckFieldState.PressedUnchecked:
            case PdfCheckFieldState.PressedChecked:
                if (style.BorderStyle == PdfBorderStyle.Beveled || style.BorderStyle == PdfBorderStyle.Underline)
                    canvas.DrawEllipse(style.FillBrush, style.Bounds);
                else
                    canvas.DrawEllipse(style.ShadowBrush, style.Bounds);
                break;
        }
        // The round border comes first, then the two-arc edge and finally the dot, so each layer
        // covers the one before it.
        DrawRoundBorder(canvas, style.Bounds, style.Pen, style.LineWidth);
        DrawRoundShadow(canvas, style, state);
        if (state != PdfCheckFieldState.Checked && state != PdfCheckFieldState.PressedChecked)
            return;
        float size;
        switch (style.BorderStyle)
        {
            case PdfBorderStyle.Beveled:
            case PdfBorderStyle.Inset:
                // The dot font is the interior height divided by 1.5. Height 20 with LineWidth 1
                // gives (20-4)/1.5 ≈ 10.67 for Beveled or Inset and (20-2)/1.5 = 12 otherwise.
                size = (style.Bounds.Height - 4f * style.LineWidth) / 1.5f;
                break;
            default:
                size = (style.Bounds.Height - 2f * style.LineWidth) / 1.5f;
                break;
        }
        // Empty bounds force a zero font size rather than a negative one.
        if (style.Bounds == RectangleF.Empty)
            size = 0f;
        PdfFontBase font = new PdfFont(PdfFontFamily.ZapfDingbats, size);
        canvas.DrawString(text, font, style.StrokeBrush, style.Bounds, center_stringformat);
    }

    public static void InsetByBorder(PdfCanvas canvas, FieldStyle style)
    {
        // Both canvas and style are required before the background is painted.
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不嵪崨弨弨崨漨刨弨崨漩嬨嵨崨嵨嫨崨山漨唨\u3628崨崨晬弨夨崨崨崨唨夨崨崨崨崨刨焬唨宬崨夨压焍嵨崨崨崨崨穬洨崨崨崨屬弨刨弨崨夨嵨屬嬨嫨崨崨崨娨温夨壨刨票唨唨", 7));
        if (style == null)
            throw new ArgumentNullException(PdfNamedAction.b("ƫ崨崨漨漭弨不嵪崨弨弨崨漨刨弨崨漩嬨嵨崨嵨嫨崨山漨唨\u3628崨崨晬弨夨崨崨崨唨夨崨崨崨崨刨焬唨宬崨夨压焍嵨崨崨崨崨穬洨崨崨崨屬弨刨弨崨夨嵨屬嬨嫨崨崨崨娨温夨壨刨票唨唨", 7));
        DrawBackground(canvas, style);
        RectangleF bounds = style.Bounds;
        // Uses the same horizontal padding rule as DrawRotatedText: 4×LineWidth per side for
        // Beveled and Inset, 2× otherwise.
        if (style.BorderStyle == PdfBorderStyle.Beveled || style.BorderStyle == PdfBorderStyle.Inset)
        {
            bounds.X += 4f * style.LineWidth;
            bounds.Width -= 8f * style.LineWidth;
        }
        else
        {
            bounds.X += 2f * style.LineWidth;
            bounds.Width -= 4f * style.LineWidth;
        }
    }

    private static void DrawBorder(PdfCanvas canvas,
      RectangleF bounds,
      PdfPen pen,
      PdfBorderStyle borderStyle,
      float width,
      PdfBrush brush)
    {
        // The method returns silently with no pen, a width that is not greater than zero (this
        // includes NaN), or an empty pen color.
        if (pen == null)
            return;
        if (!(width > 0f))
            return;
        PdfRGBColor color = pen.Color;
        if (color.IsEmpty)
            return;
        if (borderStyle == PdfBorderStyle.Underline)
        {
            // An underline is a single line across the bottom, raised by half the width so the
            // stroke stays inside the bounds.
            canvas.DrawLine(pen, bounds.X, bounds.Y + bounds.Height - width / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height - width / 2f);
        }
        else
        {
            // The rectangle is inset by half the line width so the stroke's outer edge meets the
            // bounds. For example, (0,0,100,20) with width 2 becomes (1,1,98,18).
            RectangleF rectangle = new RectangleF(bounds.X + width / 2f, bounds.Y + width / 2f, bounds.Width - width, bounds.Height - width);
            canvas.DrawRectangle(pen, brush, rectangle);
        }
    }

    private static void DrawRoundBorder(PdfCanvas canvas,
      RectangleF bounds,
      PdfPen pen,
      float width)
    {
        RectangleF rectangle = bounds;
        // Empty bounds draw nothing. Otherwise the ellipse is inset by half the pen width, in the
        // same way DrawBorder insets its rectangle.
        if (!(rectangle != RectangleF.Empty))
            return;
        rectangle = new RectangleF(bounds.X + width / 2f, bounds.Y + width / 2f, bounds.Width - width, bounds.Height - width);
        canvas.DrawEllipse(pen, rectangle);
    }

    private static void DrawBackground(PdfCanvas canvas, FieldStyle style)
    {
        // Push button, check box, radio button and combo box are always filled. A text field is
        // filled only when IsHidden is set, and a list box gets a pen outline plus a fill only
        // when hidden. Any other widget type gets no fill.
        switch (style.WidgetType)
        {
            case PdfFieldWidgetTypes.PushButton:
                canvas.DrawRectangle(style.FillBrush, style.Bounds);
                break;
            case PdfFieldWidgetTypes.CheckBox:
                canvas.DrawRectangle(style.FillBrush, style.Bounds);
                break;
            case PdfFieldWidgetTypes.RadioButton:
                canvas.DrawRectangle(style.FillBrush, style.Bounds);
                break;
            case PdfFieldWidgetTypes.TextField:
                if (style.IsHidden)
                    canvas.DrawRectangle(style.FillBrush, style.Bounds);
                break;
            case PdfFieldWidgetTypes.ListBox:
                canvas.DrawRectangle(style.Pen, style.Bounds);
                if (style.IsHidden)
                    canvas.DrawRectangle(style.FillBrush, style.Bounds);
                break;
            case PdfFieldWidgetTypes.ComboBox:
                canvas.DrawRectangle(style.FillBrush, style.Bounds);
                break;
        }
        DrawBorder(canvas, style.Bounds, style.Pen, style.BorderStyle, style.LineWidth, style.FillBrush);
        PdfBorderStyle borderStyle = style.BorderStyle;
        // Edges here always use the normal (unpressed) colors: beveled is white top-left and
        // ShadowBrush bottom-right, inset is gray and silver. Solid and Underline get none.
        switch (borderStyle)
        {
            case PdfBorderStyle.Beveled:
                DrawTopLeftShadow(canvas, style.Bounds, style.LineWidth, white_pen);
                DrawBottomRightShadow(canvas, style.Bounds, style.LineWidth, style.ShadowBrush);
                break;
            case PdfBorderStyle.Inset:
                DrawTopLeftShadow(canvas, style.Bounds, style.LineWidth, gray_pen);
                DrawBottomRightShadow(canvas, style.Bounds, style.LineWidth, silver_pen);
                break;
        }
    }

    /// <summary>
    /// Fills a band from one to two line widths in, along the left and top edges. Bounds
    /// (0,0,100,20) with width 1 give (1,1), (1,19), (2,18), (2,2), (98,2), (99,1).
    /// </summary>
    private static void DrawTopLeftShadow(PdfCanvas canvas, RectangleF bounds, float width, PdfBrush brush)
    {
        PdfPath path = new PdfPath();
        PointF[] pointFArray = new PointF[6];
        pointFArray[0] = new PointF(bounds.X + width, bounds.Y + width);
        pointFArray[1] = new PointF(bounds.X + width, bounds.Bottom - width);
        pointFArray[2] = new PointF(bounds.X + 2f * width, bounds.Bottom - 2f * width);
        pointFArray[3] = new PointF(bounds.X + 2f * width, bounds.Y + 2f * width);
        pointFArray[4] = new PointF(bounds.Right - 2f * width, bounds.Y + 2f * width);
        pointFArray[5] = new PointF(bounds.Right - width, bounds.Y + width);
        path.AddPolygon(pointFArray);
        canvas.DrawPath(brush, path);
    }

    /// <summary>
    /// Builds a six-point polygon that pairs the one and two line width insets along the bottom and
    /// right. For bounds (0,0,100,20) with width 1 the points are (1,19), (2,18), (98,18), (98,2),
    /// (99,1), (99,19).
    /// </summary>
    private static void DrawBottomRightShadow(PdfCanvas canvas, RectangleF bounds, float width, PdfBrush brush)
    {
        PdfPath path = new PdfPath();
        PointF[] pointFArray = new PointF[6];
        pointFArray[0] = new PointF(bounds.X + width, bounds.Bottom - width);
        pointFArray[1] = new PointF(bounds.X + 2f * width, bounds.Bottom - 2f * width);
        pointFArray[2] = new PointF(bounds.Right - 2f * width, bounds.Bottom - 2f * width);
        pointFArray[3] = new PointF(bounds.Right - 2f * width, bounds.Y + 2f * width);
        pointFArray[4] = new PointF(bounds.X + bounds.Width - width, bounds.Y + width);
        pointFArray[5] = new PointF(bounds.Right - width, bounds.Bottom - width);
        path.AddPolygon(pointFArray);
        canvas.DrawPath(brush, path);
    }

    private static void DrawRoundShadow(PdfCanvas canvas, FieldStyle style, PdfCheckFieldState state)
    {
        float width = style.LineWidth;
        RectangleF bounds = style.Bounds;
        // A negative Inflate shrinks every side by 1.5 line widths. For example, (0,0,20,20) with
        // width 1 becomes (1.5,1.5,17,17).
        bounds.Inflate(-1.5f * width, -1.5f * width);
        PdfPen pdfPen1 = null;
        PdfPen pdfPen2 = null;
        // ShadowBrush must be a PdfSolidBrush, or the cast throws InvalidCastException.
        PdfSolidBrush brush = (PdfSolidBrush)style.ShadowBrush;
        PdfRGBColor color = brush.Color;
        PdfBorderStyle borderStyle = style.BorderStyle;
        // Beveled draws white and the shadow color, swapped when pressed. Inset uses two fixed
        // grays normally and black for both when pressed. Any other style leaves both pens null,
        // so no arcs are drawn.
        switch (borderStyle)
        {
            case PdfBorderStyle.Beveled:
                switch (state)
                {
                    case PdfCheckFieldState.Unchecked:
                    case PdfCheckFieldState.Checked:
                        pdfPen1 = GetPen(new PdfRGBColor((byte)255, (byte)255, (byte)255), width);
                        pdfPen2 = GetPen(color, width);
                        break;
                    case PdfCheckFieldState.PressedUnchecked:
                    case PdfCheckFieldState.PressedChecked:
                        pdfPen1 = GetPen(color, width);
                        pdfPen2 = GetPen(new PdfRGBColor((byte)255, (byte)255, (byte)255), width);
                        break;
                }
                break;
            case PdfBorderStyle.Inset:
                switch (state)
                {
                    case PdfCheckFieldState.Unchecked:
                    case PdfCheckFieldState.Checked:
                        pdfPen1 = GetPen(new PdfRGBColor((byte)255, (byte)128, (byte)128, (byte)128), width);
                        pdfPen2 = GetPen(new PdfRGBColor((byte)255, (byte)192, (byte)192, (byte)192), width);
                        break;
                    case PdfCheckFieldState.PressedUnchecked:
                    case PdfCheckFieldState.PressedChecked:
                        pdfPen1 = GetPen(new PdfRGBColor((byte)0, (byte)0, (byte)0), width);
                        pdfPen2 = GetPen(new PdfRGBColor((byte)0, (byte)0, (byte)0), width);
                        break;
                }
                break;
        }
        if (pdfPen1 == null || pdfPen2 == null)
            return;
        // The two 180° sweeps start 180° apart, so together they close the ring, split along a
        // diagonal, with a different pen on each half.
        canvas.DrawArc(pdfPen1, bounds, 135f, 180f);
        canvas.DrawArc(pdfPen2, bounds, -45f, 180f);
    }

    /// <summary>
    /// Returns the shared pen for a given color and width, creating and storing it on first
    /// request. Entries are never removed, so each distinct pair stays cached.
    /// </summary>
    private static PdfPen GetPen(PdfRGBColor color, float width)
    {
        lock (pens_)
        {
            // The key combines the color's string form with the width, so the same color at widths
            // 1 and 1.5 gives two entries.
            string key = string.Format("{0},{1}", color, width);
            PdfPen pdfPen;
            if (pens_.ContainsKey(key))
                pdfPen = pens_[key];
            else
                pdfPen = null;
            // A missing key and a stored null both lead to a new pen, which then replaces the
            // entry.
            if (pdfPen == null)
            {
                pdfPen = new PdfPen(color, width);
                pens_[key] = pdfPen;
            }
            return pdfPen;
        }
    }
}
