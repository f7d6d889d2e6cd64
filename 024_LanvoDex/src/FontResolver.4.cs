/*
 * Turns System.Drawing fonts, pens, units and line caps into their PDF counterparts and measures
 * how much text must shrink to fit a width. CreateFont looks for a matching private font entry
 * under a name-plus-style key or a bare name, and falls back to a TrueType font built from the GDI
 * font. ConvertPen copies dash, cap, join, miter and width settings and works out an opacity for
 * the caller. Clip updates are deferred: MarkDirty sets clipDirty, and FlushPending applies the
 * clip only while that flag is set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class FontResolver : IDisposable
{
    /// <summary>
    /// Returns a PDF font for the given text and GDI font, throwing if either argument is null; the
    /// font argument may be swapped for one built from a private font collection before the PDF
    /// font is created.
    /// </summary>
    private PdfFontBase CreateFont(string text, Font font)
    {
        float fontSize = 0f;
        PdfFontBase pdfFont = null;
        string fontName = string.Empty;
        bool unicode = false;

        if (text == null)
            throw new ArgumentNullException("WmHistory");

        if (font == null)
            throw new ArgumentNullException("WmHistory");

        // Under PDF/A-1B the font is always created as Unicode; otherwise Unicode is needed only
        // when the text has non-ASCII characters.
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
            unicode = true;
        else
            unicode = PdfStringObject.ContainsNonAsciiChars(text);

        // fontSize and fontName keep the incoming values, so the fallback paths below still use
        // the caller's size and the private-name test uses the caller's name even after font is
        // replaced.
        fontSize = font.Size;
        if (font.Name == "")
            unicode = true;

        pdfFont = null;
        fontName = font.Name;

        // The original font name is used when it is present and differs from the current name,
        // ignoring case.
        bool useOriginalName = font.Name.ToLower().Equals("");
        if (!useOriginalName && !string.IsNullOrEmpty(font.OriginalFontName)
            && !font.Name.ToLower().Equals(font.OriginalFontName.ToLower()))
        {
            useOriginalName = true;
        }

        if (useOriginalName)
        {
            string originalName = font.OriginalFontName.ToLowerInvariant();
            // The key is the lowercased name followed by the style name; that styled entry is
            // tried before the bare name, so a matching styled file takes priority.
            string originalKey = originalName + this.GetFontStyleName(font.Style);

            if (GetPrivateFontEntries().Count > 0 && GetPrivateFontEntries().ContainsKey(originalKey))
            {
                CachedFontEntry styledEntry = GetPrivateFontEntries()[originalKey];
                PrivateFontCollection styledCollection = styledEntry.GetFontCollection();
                // Families[0] is taken from the cached collection, keeping the caller's size and
                // style, and the font is marked as replaced.
                font = new Font(styledCollection.Families[0], font.Size, font.Style);
                this.SetFontReplaced(true);
            }
            else if (GetPrivateFontEntries().Count > 0 && GetPrivateFontEntries().ContainsKey(originalName))
            {
                CachedFontEntry plainEntry = GetPrivateFontEntries()[originalName];
                PrivateFontCollection plainCollection = plainEntry.GetFontCollection();
                font = new Font(plainCollection.Families[0], font.Size, font.Style);
                this.SetFontReplaced(true);
            }
        }

        // A blank or whitespace-only name never counts as private, even if the private name list
        // has entries.
        bool isPrivateFont = GetPrivateFontNames().Count > 0
            && !string.IsNullOrEmpty(fontName.Trim())
            && GetPrivateFontNames().Contains(fontName);

        if (isPrivateFont || ResolveAllFonts() || UsePrivateFonts())
        {
            try
            {
                string name = font.Name.ToLowerInvariant();
                string key = name + this.GetFontStyleName(font.Style);

                // A private entry with a file path is loaded from that path; otherwise its stream
                // is used, rewound first because an earlier load may have left it at the end.
                if (UsePrivateFonts() && GetPrivateFontEntries().ContainsKey(key))
                {
                    CachedFontEntry entry = GetPrivateFontEntries()[key];
                    if (!string.IsNullOrEmpty(entry.GetFontPath()))
                    {
                        pdfFont = new PdfTrueTypeFont(entry.GetFontPath(), font.Size, (PdfFontStyle)font.Style);
                    }
                    else if (entry.GetFontStream() != null)
                    {
                        entry.GetFontStream().Position = 0;
                        pdfFont = new PdfTrueTypeFont(entry.GetFontStream(), font.Size, (PdfFontStyle)font.Style);
                    }
                    // The font is marked as not replaced because it now comes straight from the
                    // private entry.
                    this.SetFontReplaced(false);
                }
                else
                {
                    pdfFont = new PdfTrueTypeFont(true, font);
                }
            }
            catch (Exception)
            {
                // When private loading throws, the font is built from the GDI font with the saved
                // size and Unicode flag, and its internal name is set to the font's name.
                pdfFont = new PdfTrueTypeFont(font, fontSize, unicode);
                pdfFont.InternalFontName = font.Name;
            }
        }
        else
        {
            try
            {
                pdfFont = new PdfTrueTypeFont(font, fontSize, unicode);
                pdfFont.InternalFontName = font.Name;
            }
            catch (Exception)
            {
                // When the regular build throws, this path is the fallback, the reverse of the
                // order used in the private branch.
                pdfFont = new PdfTrueTypeFont(true, font);
            }
        }

        return pdfFont;
    }

    private void FlushPending()
    {
        // The clip is applied only when MarkDirty has been called since the flag was last cleared.
        if (clipDirty)
        {
            isFlushing = false;
            ApplyClip();
        }
    }

    private void ResetState()
    {
    }

    private void MarkDirty()
    {
        clipDirty = true;
    }

    /// <summary>
    /// Draws a cap at points[toIndex], using points[fromIndex] to find the line direction; any cap
    /// other than Round or Triangle draws nothing.
    /// </summary>
    private void DrawLineCap(LineCap cap, PointF[] points, int fromIndex, int toIndex, float size, PdfBrush brush)
    {
        switch (cap)
        {
            case LineCap.Round:
                SizeF capSize = new SizeF(size, size);
                // The point is the top-left corner of the size-by-size ellipse bounds, not its
                // centre.
                RectangleF capBounds = new RectangleF(points[toIndex], capSize);

                GetCanvas().DrawEllipse(brush, capBounds);
                break;

            case LineCap.Triangle:
                PointF tip = points[toIndex];
                PointF previous = points[fromIndex];

                float tipX = tip.X;
                float tipY = tip.Y;

                float deltaX = tipX - previous.X;
                float deltaY = tipY - previous.Y;
                float length = (float)Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

                // Unit direction from the previous point to the tip. For example, previous (0,0),
                // tip (3,4) and size 10 give length 5, direction (0.6,0.8), offsetX 8 and offsetY
                // 6.
                float directionX = deltaX / length;
                float directionY = deltaY / length;

                float offsetX = directionY * size;
                float offsetY = directionX * size;

                // Left and right lie size units away from the tip, at right angles to the line;
                // with the numbers above, left is (-5,10) and right is (11,-2).
                float leftX = tipX - offsetX;
                float leftY = tipY + offsetY;

                float rightX = tipX + offsetX;
                float rightY = tipY - offsetY;

                // The apex lies size units past the tip along the line direction, (9,12) in the
                // example.
                float apexX = tipX + offsetY;
                float apexY = tipY + offsetX;

                PointF right = new PointF(rightX, rightY);
                PointF left = new PointF(leftX, leftY);
                PointF apex = new PointF(apexX, apexY);

                PointF[] triangle = { right, apex, left };
                GetCanvas().DrawPolygon(brush, triangle);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Returns 1 unless the measured text is wider than a positive, finite bounds width; then the
    /// factor shrinks it to fit, e.g. width 100 and text width 250 give 0.4.
    /// </summary>
    private float MeasureFitScale(string text, PdfFontBase font, System.Drawing.RectangleF bounds, out SizeF textSize, PdfStringFormat format)
    {
        float scale = 0f;

        if (text == null)
            throw new ArgumentNullException("WmHistory");

        if (font == null)
            throw new ArgumentNullException("WmHistory");

        scale = 1;
        // For empty text, textSize stays equal to the bounds size and the scale stays 1.
        textSize = bounds.Size;

        if (text.Length > 0)
        {
            if (format == null)
                format = new PdfStringFormat();

            // A trailing space is measured too, so its width counts toward the fit.
            if (text.EndsWith(" "))
                format.MeasureTrailingSpaces = true;

            textSize = font.MeasureString(text, format);

            if ((bounds.Width > 0) && (bounds.Width < int.MaxValue)
                && (textSize.Width > bounds.Width) && (textSize.Width > 0))
            {
                scale = bounds.Width / textSize.Width;
            }
        }

        return scale;
    }

    /// <summary>
    /// Display and Pixel both map to Pixel; any unit not listed, such as World, becomes Point.
    /// </summary>
    private PdfGraphicsUnit ConvertUnit(GraphicsUnit unit)
    {
        switch (unit)
        {
            case GraphicsUnit.Inch:
                return PdfGraphicsUnit.Inch;
            case GraphicsUnit.Document:
                return PdfGraphicsUnit.Document;
            case GraphicsUnit.Point:
                return PdfGraphicsUnit.Point;
            case GraphicsUnit.Display:
                return PdfGraphicsUnit.Pixel;
            case GraphicsUnit.Pixel:
                return PdfGraphicsUnit.Pixel;
            case GraphicsUnit.Millimeter:
                return PdfGraphicsUnit.Millimeter;
        }

        return PdfGraphicsUnit.Point;
    }

    private PdfPen ConvertPen(Pen pen, out float alpha, bool flag)
    {
        PdfPen pdfPen = null;

        try
        {
            pdfPen = new PdfPen((PdfRGBColor)pen.Color);
        }
        catch (ArgumentException)
        {
            // If casting the pen colour throws ArgumentException, an empty colour is used in its
            // place.
            pdfPen = new PdfPen((PdfRGBColor)Color.Empty);
        }

        pdfPen.DashStyle = ConvertDashStyle(pen.DashStyle);
        if (pdfPen.DashStyle != PdfDashStyle.Solid)
        {
            // Dash offset and pattern are copied only for non-solid styles.
            pdfPen.DashOffset = pen.DashOffset;
            pdfPen.DashPattern = pen.DashPattern;
        }

        pdfPen.LineCap = ConvertLineCap(pen.StartCap);
        pdfPen.LineCap = ConvertLineCap(pen.EndCap);
        pdfPen.LineJoin = ConvertLineJoin(pen.LineJoin);
        pdfPen.MiterLimit = pen.MiterLimit;
        pdfPen.Width = pen.Width;

        try
        {
            Color penColor = pen.Color;
            // Alpha is the pen colour's A channel scaled to 0–1, so 128 gives about 0.502.
            alpha = penColor.A / 255f;
        }
        catch (ArgumentException)
        {
            alpha = 0f;
        }

        if (pen.Brush != null)
        {
            float brushAlpha;
            PdfBrush pdfBrush = ConvertBrush(pen.Brush, out brushAlpha);
            PdfSolidBrush solidBrush = pdfBrush as PdfSolidBrush;

            // A pen brush replaces the colour and its alpha unless it converts to a solid brush
            // whose colour has zero alpha; a fully transparent solid brush leaves the pen colour
            // in use.
            if (solidBrush == null || solidBrush.Color.A != 0)
            {
                pdfPen.Brush = pdfBrush;
                alpha = brushAlpha;
            }
        }

        return pdfPen;
    }
}
