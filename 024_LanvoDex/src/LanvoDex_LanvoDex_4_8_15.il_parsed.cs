/*
 * Paints the appearance of PDF form fields onto a PdfCanvas from a FieldAppearance, which supplies
 * bounds, brushes, border pen, border style, line width, rotation and widget type. It covers text
 * fields, images, list boxes, square check boxes and round check glyphs. Most public Draw methods
 * check their arguments, then call DrawFieldBackground for the fill, DrawBorder for the outline
 * and a pair of polygon shadows for Beveled and Inset styles, and only then draw their content on
 * top. The round glyph path uses ellipses and arcs instead, and check glyphs fall back to a
 * ZapfDingbats font sized from the bounds. Shared brushes, a centred string format and a pen cache
 * keyed by colour and width are static, and are created lazily under a lock on the pen dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;

/// <summary>
/// All members are static, so the only state that outlives a call is the lazily built brushes,
/// format and pen cache below, which are shared by every caller and thread.
/// </summary>
internal class FormFieldRenderer
{
    /// <summary>
    /// Each of the four brush fields stays null until its property is first read, and is then
    /// reused for the life of the process.
    /// </summary>
    private static PdfBrush whiteBrush;

    private static PdfBrush blackBrush;

    private static PdfBrush silverBrush;

    private static PdfBrush grayBrush;

    /// <summary>
    /// Pen cache keyed by a string built from colour and width. It is also the lock object for
    /// every lazy property here, so all first-time initialisation runs one thread at a time through
    /// a single monitor.
    /// </summary>
    private static Dictionary<string, PdfPen> pens = new Dictionary<string, PdfPen>();

    /// <summary>
    /// Centre/middle format used to place the check glyph inside the field bounds.
    /// </summary>
    private static PdfStringFormat checkFieldFormat;

    /// <summary>
    /// Takes the shared lock so only one thread assigns the field; later reads still lock but find
    /// it set and return it unchanged.
    /// </summary>
    private static PdfBrush WhiteBrush
    {
        get
        {
            lock (pens)
            {
                if (whiteBrush == null)
                {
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

    /// <summary>
    /// Gray is used for the top-left shadow and Silver for the bottom-right shadow of Inset borders
    /// in the unpressed state.
    /// </summary>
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

    /// <summary>
    /// One instance is handed to every check-glyph DrawString call, so any change to it would
    /// affect all later check fields.
    /// </summary>
    private static PdfStringFormat CheckFieldFormat
    {
        get
        {
            lock (pens)
            {
                if (checkFieldFormat == null)
                {
                    checkFieldFormat = new PdfStringFormat(PdfTextAlignment.Center, PdfVerticalAlignment.Middle);
                }
                return checkFieldFormat;
            }
        }
    }

    /// <summary>
    /// Draws the full field frame through DrawFieldBackground, then draws the text over it in the
    /// stroke brush. The text rectangle equals the field bounds with no inset for the border, so
    /// long text can run over the border.
    /// </summary>
    public static void DrawFieldText(PdfCanvas canvas, FieldAppearance appearance, string text, PdfFontBase font, PdfStringFormat format)
    {
        // Null text throws, but an empty string is accepted; format may be null here because it is
        // only passed on to DrawString.
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
        }
        if (appearance == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
        }
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
        }
        // The background must come first so the text lands on top of the fill and border rather
        // than under them.
        DrawFieldBackground(canvas, appearance);
        PdfBrush brush = appearance.GetStrokeBrush();
        RectangleF bounds = appearance.GetBounds();
        PointF location = new PointF(bounds.X, appearance.GetBounds().Y);
        canvas.DrawString(text, font, brush, new RectangleF(location, appearance.GetBounds().Size), format);
    }

    /// <summary>
    /// Draws the same frame as DrawFieldText, then draws the image into the full field bounds over
    /// it.
    /// </summary>
    public static void DrawFieldImage(PdfCanvas canvas, FieldAppearance appearance, PdfImage image, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
        }
        if (appearance == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
        }
        if (image == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
        }
        DrawFieldBackground(canvas, appearance);
        canvas.DrawImage(image, appearance.GetBounds());
    }

    /// <summary>
    /// Builds its own frame instead of calling DrawFieldBackground, so the widget type is ignored.
    /// It also draws the shadows after the text, so they lie over any text that reaches the edge
    /// bands.
    /// </summary>
    public static void DrawFieldTextBox(PdfCanvas canvas, FieldAppearance appearance, string text, PdfFontBase font, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
        }
        if (appearance == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
        }
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
        }
        // Inset boxes take the background brush as their base fill; every other style takes the
        // fill brush.
        if (appearance.GetBorderStyle() != PdfBorderStyle.Inset)
        {
            canvas.DrawRectangle(appearance.GetFillBrush(), appearance.GetBounds());
        }
        else
        {
            canvas.DrawRectangle(appearance.GetBackgroundBrush(), appearance.GetBounds());
        }
        // DrawBorder returns without drawing when there is no pen, the width is not positive or
        // the pen colour is empty, leaving just the fill.
        DrawBorder(canvas, appearance.GetBounds(), appearance.GetBorderPen(), appearance.GetBorderStyle(), appearance.GetLineWidth(), appearance.GetFillBrush());
        // The text rectangle starts at (lineWidth, lineWidth) measured from the canvas origin, not
        // offset by the bounds position, and shrinks by one line width in each dimension; bounds
        // 0,0,100x20 with line width 1 give text in 1,1,99x19.
        float x = appearance.GetLineWidth();
        float y = appearance.GetLineWidth();
        float width = appearance.GetBounds().Size.Width - appearance.GetLineWidth();
        RectangleF textBounds = new RectangleF(x, y, width, appearance.GetBounds().Size.Height - appearance.GetLineWidth());
        canvas.DrawString(text, font, appearance.GetStrokeBrush(), textBounds, format);
        // Beveled gets a background-coloured top-left band and a white bottom-right band; Inset
        // gets gray and silver.
        switch (appearance.GetBorderStyle())
        {
            case PdfBorderStyle.Beveled:
                DrawTopLeftShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), appearance.GetBackgroundBrush());
                DrawBottomRightShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), WhiteBrush);
                return;
            case PdfBorderStyle.Inset:
                DrawTopLeftShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), GrayBrush);
                DrawBottomRightShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), SilverBrush);
                return;
        }
        // Reached for every style other than Beveled and Inset, including Solid and Underline,
        // which get only a top-left band in the background brush.
        DrawTopLeftShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), appearance.GetBackgroundBrush());
    }

    /// <summary>
    /// Draws the frame, pads the text area horizontally for the border, lowers the first line for
    /// multi-line text and, for rotated fields on pages that carry a certain name entry, maps the
    /// bounds into rotated space before drawing. The scrollable flag is not read by this method.
    /// </summary>
    public static void DrawFieldTextLayout(PdfCanvas canvas, FieldAppearance appearance, string text, PdfFontBase font, PdfStringFormat format, bool multiline, bool scrollable)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
        }
        if (appearance == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
        }
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
        }
        DrawFieldBackground(canvas, appearance);
        RectangleF bounds = appearance.GetBounds();
        // Shadowed styles pad by four line widths on the left and eight in total; others by two
        // and four. For X=10, width=100 and line width 1, Beveled gives X=14, width 92, while
        // Solid gives X=12, width 96.
        if (appearance.GetBorderStyle() == PdfBorderStyle.Beveled || appearance.GetBorderStyle() == PdfBorderStyle.Inset)
        {
            bounds.X = bounds.X + 4f * appearance.GetLineWidth();
            bounds.Width = bounds.Width - 8f * appearance.GetLineWidth();
        }
        else
        {
            bounds.X = bounds.X + 2f * appearance.GetLineWidth();
            bounds.Width = bounds.Width - 4f * appearance.GetLineWidth();
        }
        // Line spacing comes from the format, or from font height when the format is null or its
        // spacing is 0. The box is moved down by spacing minus ascent, or for subscript by spacing
        // minus (height + descent); spacing 12 and ascent 9 give an offset of 3.
        if (multiline)
        {
            float lineSpacing = (format == null || format.LineSpacing == 0f) ? font.Height : format.LineSpacing;
            bool subScript = format != null && format.SubSuperScript == PdfSubSuperScript.SubScript;
            float ascent = font.Metrics.ᜀ(format);
            float descent = font.Metrics.ᜄ(format);
            float offset = subScript ? lineSpacing - (font.Height + descent) : lineSpacing - ascent;
            // The location is empty only when X and Y are both 0 after padding; then -(0 - offset)
            // equals offset, the same shift the other branch applies.
            if (bounds.Location != PointF.Empty)
            {
                bounds.Y += offset;
            }
            else
            {
                bounds.Y = -(bounds.Y - offset);
            }
        }
        // hasEntry becomes true when the page dictionary itself holds the decoded name, or when
        // the dictionary reached through another key holds it. pageEntry stays null in the first
        // case, and only then are the bounds remapped for 90, 180 or 270 degrees.
        bool hasEntry = false;
        PdfDictionary pageEntry = null;
        if (canvas.Layer != null && canvas.Page != null)
        {
            if (canvas.Page.Dictionary.HasName(PdfNamedAction.DecodeString("", 8)))
            {
                hasEntry = true;
            }
            else
            {
                // The value under the key is taken as a reference and resolved; if the resolved
                // object is not a dictionary, pageEntry is null and hasEntry stays false.
                pageEntry = (canvas.Page.Dictionary.ᜈ(PdfNamedAction.DecodeString("", 8)) as PdfReference).get_ResolvedObject() as PdfDictionary;
                if (pageEntry != null && pageEntry.HasName(PdfNamedAction.DecodeString("", 8)))
                {
                    hasEntry = true;
                }
            }
        }
        // Save and Restore bracket the translate and rotate calls so the transform does not leak
        // into later drawing on the same canvas. This branch returns early and skips the alignment
        // nudge below.
        if (appearance.GetRotation() > 0 && hasEntry)
        {
            PdfGraphicsState state = canvas.Save();
            // For 90 degrees, width and height swap, X becomes canvas height minus the field
            // bottom and Y becomes the old X. On a 200-tall canvas, bounds (10,20,50,30) become
            // (150,10,30,50) before translating down by 200.
            if (appearance.GetRotation() == 90 && pageEntry == null)
            {
                float x = bounds.X;
                bounds.X = canvas.Size.Height - (bounds.Y + bounds.Height);
                bounds.Y = x;
                float height = bounds.Height;
                bounds.Height = bounds.Width;
                bounds.Width = height;
                canvas.TranslateTransform(0f, canvas.Size.Height);
            }
            // For 180 degrees both axes are mirrored; on a 300x200 canvas, bounds (10,20,50,30)
            // become (240,150,50,30), and the origin moves to the far corner.
            if (appearance.GetRotation() == 180 && pageEntry == null)
            {
                bounds.X = canvas.Size.Width - (bounds.X + bounds.Width);
                bounds.Y = canvas.Size.Height - (bounds.Y + bounds.Height);
                canvas.TranslateTransform(canvas.Size.Width, canvas.Size.Height);
            }
            // For 270 degrees, X becomes the old Y, Y becomes canvas width minus the field right
            // edge, and the sides swap. On a 300-wide canvas, (10,20,50,30) becomes
            // (20,240,30,50).
            if (appearance.GetRotation() == 270 && pageEntry == null)
            {
                float x = bounds.X;
                float y = bounds.Y;
                bounds.X = y;
                bounds.Y = canvas.Size.Width - (x + bounds.Width);
                float height = bounds.Height;
                bounds.Height = bounds.Width;
                bounds.Width = height;
                canvas.TranslateTransform(canvas.Size.Width, 0f);
            }
            // The canvas turns by the negative field rotation. When pageEntry is set, this is the
            // only transform applied, with the bounds left unmapped.
            canvas.RotateTransform(-appearance.GetRotation());
            canvas.DrawString(text, font, appearance.GetStrokeBrush(), bounds, format);
            canvas.Restore(state);
            return;
        }
        // format must be non-null on this path, because its Alignment is read directly, although
        // the multiline step above allows null.
        switch (format.Alignment)
        {
            case PdfTextAlignment.Left:
                // Left text moves 1 unit right and right text 1.5 units left, keeping glyphs off
                // the border; Center and Justify stay as laid out.
                bounds.X += 1f;
                break;
            case PdfTextAlignment.Right:
                bounds.X -= 1.5f;
                break;
        }
        canvas.DrawString(text, font, appearance.GetStrokeBrush(), bounds, format);
    }

    /// <summary>
    /// Draws the frame, then one row per item, stacked by index at font size plus one line width
    /// per row. Each row sets the same bottom-trimmed clip, highlights selected rows and draws the
    /// item text.
    /// </summary>
    public static void DrawListItems(PdfCanvas canvas, FieldAppearance appearance, PdfListFieldItemCollection items, int[] selectedIndexes, PdfFontBase font, PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        }
        if (appearance == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        }
        if (items == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        }
        DrawFieldBackground(canvas, appearance);
        int count = items.Count;
        for (int index = 0; index < count; index++)
        {
            PdfListFieldItem item = items[index];
            PointF location = PointF.Empty;
            float lineWidth = appearance.GetLineWidth();
            // A Solid border always lays rows out with a 1.5 line width, whatever width the
            // appearance reports.
            lineWidth = appearance.GetBorderStyle() == PdfBorderStyle.Solid ? 1.5f : lineWidth;
            float doubleWidth = 2f * lineWidth;
            bool shadowed = appearance.GetBorderStyle() == PdfBorderStyle.Inset || appearance.GetBorderStyle() == PdfBorderStyle.Beveled;
            if (shadowed)
            {
                // With Inset and line width 1, text starts at X=4, row 0 at Y=2 and row 1 at
                // Y=3+fontSize. With Solid, X=3, row 0 at Y=1.5 and row 1 at Y=3+fontSize.
                location.X = 2f * doubleWidth;
                location.Y = (index + 2) * lineWidth + font.Size * index;
            }
            else
            {
                location.X = doubleWidth;
                location.Y = (index + 1) * lineWidth + font.Size * index;
            }
            PdfBrush brush = appearance.GetStrokeBrush();
            RectangleF bounds = appearance.GetBounds();
            float width = bounds.Width - doubleWidth;
            // The clip keeps rows off the bottom border band: two line widths are trimmed for
            // shadowed styles, one otherwise.
            RectangleF clip = bounds;
            if (shadowed)
            {
                clip.Height -= doubleWidth;
            }
            else
            {
                clip.Height -= lineWidth;
            }
            canvas.SetClip(clip, PdfFillMode.Winding);
            bool selected = false;
            // selectedIndexes must be non-null. It is scanned in full for every item, so repeated
            // indexes have no extra effect and indexes outside the item range never match.
            foreach (int selectedIndex in selectedIndexes)
            {
                if (selectedIndex == index)
                {
                    selected = true;
                }
            }
            if (selected)
            {
                // The highlight starts one line width inside the left edge, two for shadowed
                // styles, which also lose two more line widths of width. It is one font height
                // tall at the row's Y.
                float x = bounds.X + lineWidth;
                if (shadowed)
                {
                    x += lineWidth;
                    width -= doubleWidth;
                }
                // Selected rows get a fresh highlight brush, and their text is drawn with a new
                // solid brush instead of the stroke brush; neither brush is cached.
                brush = new PdfSolidBrush(new PdfRGBColor(255, 153, 193, 218));
                canvas.DrawRectangle(brush, x, location.Y, width, font.Height);
                brush = new PdfSolidBrush(new PdfRGBColor(255, 0, 0, 0));
            }
            // Items without display text show their value instead.
            string itemText = item.Text != null ? item.Text : item.Value;
            // The text box width is the (possibly reduced) row width minus the row's left offset,
            // and its height is one font height.
            RectangleF itemBounds = new RectangleF(location.X, location.Y, width - location.X, font.Height);
            canvas.ᜀ(itemText, font, (PdfPen)null, brush, itemBounds, format);
        }
    }

    /// <summary>
    /// Passing a null font makes the check glyph take a ZapfDingbats font sized from the field
    /// height.
    /// </summary>
    public static void DrawCheckField(PdfCanvas canvas, FieldAppearance appearance, string text, PdfCheckFieldState state)
    {
        DrawCheckFieldWithFont(canvas, appearance, text, state, null);
    }

    /// <summary>
    /// Fills the box, draws its border and shadows according to pressed state, then draws the glyph
    /// text for checked states. Unlike the text methods, it never calls DrawFieldBackground.
    /// </summary>
    public static void DrawCheckFieldWithFont(PdfCanvas canvas, FieldAppearance appearance, string text, PdfCheckFieldState state, PdfFontBase font)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
        }
        if (appearance == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
        }
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
        }
        // Unpressed states fill with the fill brush; pressed states switch to the background brush
        // except for Beveled and Underline, which keep the fill brush.
        switch (state)
        {
            case PdfCheckFieldState.Unchecked:
            case PdfCheckFieldState.Checked:
                canvas.DrawRectangle(appearance.GetFillBrush(), appearance.GetBounds());
                break;
            case PdfCheckFieldState.PressedUnchecked:
            case PdfCheckFieldState.PressedChecked:
                if (appearance.GetBorderStyle() == PdfBorderStyle.Beveled || appearance.GetBorderStyle() == PdfBorderStyle.Underline)
                {
                    canvas.DrawRectangle(appearance.GetFillBrush(), appearance.GetBounds());
                }
                else
                {
                    canvas.DrawRectangle(appearance.GetBackgroundBrush(), appearance.GetBounds());
                }
                break;
        }
        DrawBorder(canvas, appearance.GetBounds(), appearance.GetBorderPen(), appearance.GetBorderStyle(), appearance.GetLineWidth(), appearance.GetFillBrush());
        // Pressed Beveled reverses the unpressed shadow colours (background top-left, white
        // bottom-right), while pressed Inset uses black and white instead of gray and silver.
        // Other styles draw no shadows in either state.
        if (state == PdfCheckFieldState.PressedChecked || state == PdfCheckFieldState.PressedUnchecked)
        {
            switch (appearance.GetBorderStyle())
            {
                case PdfBorderStyle.Beveled:
                    DrawTopLeftShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), appearance.GetBackgroundBrush());
                    DrawBottomRightShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), WhiteBrush);
                    break;
                case PdfBorderStyle.Inset:
                    DrawTopLeftShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), BlackBrush);
                    DrawBottomRightShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), WhiteBrush);
                    break;
            }
        }
        else
        {
            switch (appearance.GetBorderStyle())
            {
                case PdfBorderStyle.Beveled:
                    DrawTopLeftShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), WhiteBrush);
                    DrawBottomRightShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), appearance.GetBackgroundBrush());
                    break;
                case PdfBorderStyle.Inset:
                    DrawTopLeftShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), GrayBrush);
                    DrawBottomRightShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), SilverBrush);
                    break;
            }
        }
        // Only Checked and PressedChecked draw the glyph; PressedUnchecked and Unchecked both end
        // the method without drawing text.
        switch (state)
        {
            case PdfCheckFieldState.Checked:
            case PdfCheckFieldState.PressedChecked:
                if (font == null)
                {
                    // The fallback font size is 40% of the height, truncated to an int: height 20
                    // gives 8, and any height under 2.5 gives 0.
                    int size = (int)(appearance.GetBounds().Height * 0.4);
                    font = new PdfFont(PdfFontFamily.ZapfDingbats, size);
                }
                canvas.DrawString(text, font, appearance.GetStrokeBrush(), appearance.GetBounds(), CheckFieldFormat);
                break;
            case PdfCheckFieldState.PressedUnchecked:
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Draws the same fill, border and shadows as the other field methods, with no content.
    /// </summary>
    public static void DrawBorderFrame(PdfCanvas canvas, FieldAppearance appearance)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
        }
        if (appearance == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
        }
        DrawFieldBackground(canvas, appearance);
    }

    /// <summary>
    /// Round variant of the check field: it uses an ellipse fill, an elliptical border, arc shadows
    /// and a glyph sized from the bounds. Unlike the square variant, it does no null checks and
    /// always builds its own font.
    /// </summary>
    public static void DrawCheckGlyph(PdfCanvas canvas, FieldAppearance appearance, string text, PdfCheckFieldState state)
    {
        switch (state)
        {
            case PdfCheckFieldState.Unchecked:
            case PdfCheckFieldState.Checked:
                canvas.DrawEllipse(appearance.GetFillBrush(), appearance.GetBounds());
                break;
            case PdfCheckFieldState.PressedUnchecked:
            case PdfCheckFieldState.PressedChecked:
                if (appearance.GetBorderStyle() == PdfBorderStyle.Beveled || appearance.GetBorderStyle() == PdfBorderStyle.Underline)
                {
                    canvas.DrawEllipse(appearance.GetFillBrush(), appearance.GetBounds());
                }
                else
                {
                    canvas.DrawEllipse(appearance.GetBackgroundBrush(), appearance.GetBounds());
                }
                break;
        }
        // DrawRoundBorder draws nothing for empty bounds; DrawRoundShadow needs the background
        // brush to be a PdfSolidBrush.
        DrawRoundBorder(canvas, appearance.GetBounds(), appearance.GetBorderPen(), appearance.GetLineWidth());
        DrawRoundShadow(canvas, appearance, state);
        switch (state)
        {
            case PdfCheckFieldState.Checked:
            case PdfCheckFieldState.PressedChecked:
                // Shadowed styles leave four line widths for the border, others two, and the rest
                // is divided by 1.5. Height 18 and line width 1 give about 9.33 for Beveled and
                // about 10.67 for Solid.
                float size = 0f;
                switch (appearance.GetBorderStyle())
                {
                    case PdfBorderStyle.Beveled:
                    case PdfBorderStyle.Inset:
                        size = (float)((appearance.GetBounds().Height - 4f * appearance.GetLineWidth()) / 1.5f);
                        break;
                    default:
                        size = (float)((appearance.GetBounds().Height - 2f * appearance.GetLineWidth()) / 1.5f);
                        break;
                }
                // Empty bounds force a zero font size rather than the negative value the formula
                // would give.
                if (appearance.GetBounds() == RectangleF.Empty)
                {
                    size = 0f;
                }
                PdfFontBase font = new PdfFont(PdfFontFamily.ZapfDingbats, size);
                canvas.DrawString(text, font, appearance.GetStrokeBrush(), appearance.GetBounds(), CheckFieldFormat);
                break;
            case PdfCheckFieldState.PressedUnchecked:
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Draws the standard frame through DrawFieldBackground. A local copy of the bounds then gets
    /// the same border padding that DrawFieldTextLayout applies.
    /// </summary>
    public static void AdjustRectForBorder(PdfCanvas canvas, FieldAppearance appearance)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        }
        if (appearance == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        }
        DrawFieldBackground(canvas, appearance);
        RectangleF bounds = appearance.GetBounds();
        if (appearance.GetBorderStyle() == PdfBorderStyle.Beveled || appearance.GetBorderStyle() == PdfBorderStyle.Inset)
        {
            bounds.X = bounds.X + 4f * appearance.GetLineWidth();
            bounds.Width = bounds.Width - 8f * appearance.GetLineWidth();
            return;
        }
        bounds.X = bounds.X + 2f * appearance.GetLineWidth();
        bounds.Width = bounds.Width - 4f * appearance.GetLineWidth();
    }

    /// <summary>
    /// The !(lineWidth &gt; 0f) test also returns for NaN widths. Underline draws one line half a
    /// line width above the bottom; other styles stroke and fill a rectangle inset by half the
    /// width, so the stroke stays inside the bounds. Bounds 0,0,100x20 with width 2 give rectangle
    /// 1,1,98x18, or an underline at Y=19.
    /// </summary>
    private static void DrawBorder(PdfCanvas canvas, RectangleF bounds, PdfPen pen, PdfBorderStyle style, float lineWidth, PdfBrush brush)
    {
        if (pen == null || !(lineWidth > 0f))
        {
            return;
        }
        PdfRGBColor color = pen.Color;
        if (color.IsEmpty)
        {
            return;
        }
        if (style == PdfBorderStyle.Underline)
        {
            canvas.DrawLine(pen, bounds.X, bounds.Y + bounds.Height - lineWidth / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height - lineWidth / 2f);
            return;
        }
        RectangleF rectangle = new RectangleF(bounds.X + lineWidth / 2f, bounds.Y + lineWidth / 2f, bounds.Width - lineWidth, bounds.Height - lineWidth);
        canvas.DrawRectangle(pen, brush, rectangle);
    }

    /// <summary>
    /// Uses the same half-width inset as DrawBorder so the ellipse stroke stays inside the bounds,
    /// but it has no checks for a null pen or a zero width.
    /// </summary>
    private static void DrawRoundBorder(PdfCanvas canvas, RectangleF bounds, PdfPen pen, float lineWidth)
    {
        RectangleF rectangle = bounds;
        if (rectangle != RectangleF.Empty)
        {
            rectangle = new RectangleF(bounds.X + lineWidth / 2f, bounds.Y + lineWidth / 2f, bounds.Width - lineWidth, bounds.Height - lineWidth);
            canvas.DrawEllipse(pen, rectangle);
        }
    }

    /// <summary>
    /// Text fields and list boxes are filled only when GetHidden returns true, and list boxes
    /// always get an outline from the border pen first. Signature and Null widgets get no fill.
    /// Every type then gets the border and, for Beveled or Inset, the two shadow bands.
    /// </summary>
    private static void DrawFieldBackground(PdfCanvas canvas, FieldAppearance appearance)
    {
        switch (appearance.GetWidgetType())
        {
            case PdfFieldWidgetTypes.PushButton:
                canvas.DrawRectangle(appearance.GetFillBrush(), appearance.GetBounds());
                break;
            case PdfFieldWidgetTypes.CheckBox:
                canvas.DrawRectangle(appearance.GetFillBrush(), appearance.GetBounds());
                break;
            case PdfFieldWidgetTypes.RadioButton:
                canvas.DrawRectangle(appearance.GetFillBrush(), appearance.GetBounds());
                break;
            case PdfFieldWidgetTypes.TextField:
                if (appearance.GetHidden())
                {
                    canvas.DrawRectangle(appearance.GetFillBrush(), appearance.GetBounds());
                }
                break;
            case PdfFieldWidgetTypes.ListBox:
                canvas.DrawRectangle(appearance.GetBorderPen(), appearance.GetBounds());
                if (appearance.GetHidden())
                {
                    canvas.DrawRectangle(appearance.GetFillBrush(), appearance.GetBounds());
                }
                break;
            case PdfFieldWidgetTypes.ComboBox:
                canvas.DrawRectangle(appearance.GetFillBrush(), appearance.GetBounds());
                break;
            case PdfFieldWidgetTypes.SignatureField:
            case PdfFieldWidgetTypes.Null:
                break;
        }
        DrawBorder(canvas, appearance.GetBounds(), appearance.GetBorderPen(), appearance.GetBorderStyle(), appearance.GetLineWidth(), appearance.GetFillBrush());
        switch (appearance.GetBorderStyle())
        {
            case PdfBorderStyle.Beveled:
                DrawTopLeftShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), WhiteBrush);
                DrawBottomRightShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), appearance.GetBackgroundBrush());
                break;
            case PdfBorderStyle.Inset:
                DrawTopLeftShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), GrayBrush);
                DrawBottomRightShadow(canvas, appearance.GetBounds(), appearance.GetLineWidth(), SilverBrush);
                break;
        }
    }

    /// <summary>
    /// Six points trace an L-shaped band one line width thick, lying between the one- and
    /// two-line-width insets along the left and top edges. Bounds 0,0,100x20 with width 1 give
    /// (1,1),(1,19),(2,18),(2,2),(98,2),(99,1).
    /// </summary>
    private static void DrawTopLeftShadow(PdfCanvas canvas, RectangleF bounds, float lineWidth, PdfBrush brush)
    {
        PdfPath path = new PdfPath();
        PointF[] points = new PointF[6];
        points[0] = new PointF(bounds.X + lineWidth, bounds.Y + lineWidth);
        points[1] = new PointF(bounds.X + lineWidth, bounds.Bottom - lineWidth);
        points[2] = new PointF(bounds.X + 2f * lineWidth, bounds.Bottom - 2f * lineWidth);
        points[3] = new PointF(bounds.X + 2f * lineWidth, bounds.Y + 2f * lineWidth);
        points[4] = new PointF(bounds.Right - 2f * lineWidth, bounds.Y + 2f * lineWidth);
        points[5] = new PointF(bounds.Right - lineWidth, bounds.Y + lineWidth);
        path.AddPolygon(points);
        canvas.DrawPath(brush, path);
    }

    /// <summary>
    /// Mirrors the top-left band along the bottom and right edges; bounds 0,0,100x20 with width 1
    /// give (1,19),(2,18),(98,18),(98,2),(99,1),(99,19). X + Width equals Right, so all right-side
    /// points use the same edge.
    /// </summary>
    private static void DrawBottomRightShadow(PdfCanvas canvas, RectangleF bounds, float lineWidth, PdfBrush brush)
    {
        PdfPath path = new PdfPath();
        PointF[] points = new PointF[6];
        points[0] = new PointF(bounds.X + lineWidth, bounds.Bottom - lineWidth);
        points[1] = new PointF(bounds.X + 2f * lineWidth, bounds.Bottom - 2f * lineWidth);
        points[2] = new PointF(bounds.Right - 2f * lineWidth, bounds.Bottom - 2f * lineWidth);
        points[3] = new PointF(bounds.Right - 2f * lineWidth, bounds.Y + 2f * lineWidth);
        points[4] = new PointF(bounds.X + bounds.Width - lineWidth, bounds.Y + lineWidth);
        points[5] = new PointF(bounds.Right - lineWidth, bounds.Bottom - lineWidth);
        path.AddPolygon(points);
        canvas.DrawPath(brush, path);
    }

    /// <summary>
    /// Insets the bounds by 1.5 line widths, placing the arcs between the border and the glyph.
    /// Only Beveled and Inset pick pens; for any other style, both stay null and nothing is drawn.
    /// Pens come from the shared cache, so repeated calls reuse them.
    /// </summary>
    private static void DrawRoundShadow(PdfCanvas canvas, FieldAppearance appearance, PdfCheckFieldState state)
    {
        float lineWidth = appearance.GetLineWidth();
        RectangleF bounds = appearance.GetBounds();
        bounds.Inflate(-1.5f * lineWidth, -1.5f * lineWidth);
        PdfPen topLeftPen = null;
        PdfPen bottomRightPen = null;
        // The background brush must be a PdfSolidBrush, or this cast throws InvalidCastException.
        PdfSolidBrush backgroundBrush = (PdfSolidBrush)appearance.GetBackgroundBrush();
        PdfRGBColor backgroundColor = backgroundBrush.Color;
        switch (appearance.GetBorderStyle())
        {
            case PdfBorderStyle.Beveled:
                switch (state)
                {
                    case PdfCheckFieldState.Unchecked:
                    case PdfCheckFieldState.Checked:
                        topLeftPen = GetPen(new PdfRGBColor(255, 255, 255), lineWidth);
                        bottomRightPen = GetPen(backgroundColor, lineWidth);
                        break;
                    case PdfCheckFieldState.PressedUnchecked:
                    case PdfCheckFieldState.PressedChecked:
                        topLeftPen = GetPen(backgroundColor, lineWidth);
                        bottomRightPen = GetPen(new PdfRGBColor(255, 255, 255), lineWidth);
                        break;
                }
                break;
            case PdfBorderStyle.Inset:
                switch (state)
                {
                    case PdfCheckFieldState.Unchecked:
                    case PdfCheckFieldState.Checked:
                        topLeftPen = GetPen(new PdfRGBColor(255, 128, 128, 128), lineWidth);
                        bottomRightPen = GetPen(new PdfRGBColor(255, 192, 192, 192), lineWidth);
                        break;
                    case PdfCheckFieldState.PressedUnchecked:
                    case PdfCheckFieldState.PressedChecked:
                        topLeftPen = GetPen(new PdfRGBColor(0, 0, 0), lineWidth);
                        bottomRightPen = GetPen(new PdfRGBColor(0, 0, 0), lineWidth);
                        break;
                }
                break;
        }
        if (topLeftPen != null && bottomRightPen != null)
        {
            // The two 180-degree arcs, starting at 135 and -45 degrees, together cover the whole
            // ellipse, split along a diagonal into a top-left half and a bottom-right half.
            canvas.DrawArc(topLeftPen, bounds, 135f, 180f);
            canvas.DrawArc(bottomRightPen, bounds, -45f, 180f);
        }
    }

    /// <summary>
    /// Returns one shared pen per colour and width pair, creating and storing it on first request
    /// under the cache lock. Callers get the same instance, so changing a returned pen would alter
    /// every later draw that asks for that pair.
    /// </summary>
    private static PdfPen GetPen(PdfRGBColor color, float width)
    {
        lock (pens)
        {
            string key = string.Format(PdfNamedAction.DecodeString("", 1), color, width);
            PdfPen pen = pens.ContainsKey(key) ? pens[key] : null;
            if (pen == null)
            {
                pen = new PdfPen(color, width);
                pens[key] = pen;
            }
            return pen;
        }
    }
}
