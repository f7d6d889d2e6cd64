/*
 * Converts System.Drawing fonts, pens and units into the PDF library's types, and provides drawing
 * helpers for line caps and fitting text to a width. CreatePdfFont can swap the requested font for
 * one held in the font cache, and it records that swap through SetFontReplaced. Clip updates are
 * deferred: MarkRedrawPending sets clipDirty, and FlushPendingRedraw applies the clip later.
 * ConvertPen returns the opacity it derives from the pen's colour or brush through an out
 * parameter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : IDisposable
{
    private PdfFontBase CreatePdfFont(string text, Font font)
    {
        float size = 0f;
        PdfFontBase pdfFont = null;
        bool unicode = false;

        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        // Under PDF/A-1b conformance the font is always built as Unicode; otherwise
        // PdfString.IsUnicode decides from the text.
        if (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)
        {
            unicode = PdfString.IsUnicode(text);
        }
        else
        {
            unicode = true;
        }

        size = font.Size;
        if (font.Name == PdfNamedAction.b("", 15))
        {
            unicode = true;
        }

        // This keeps the caller's name before any substitution below, so the embedded-name test
        // further down checks the requested name and not the replacement family.
        string fontName = font.Name;

        // The original-name lookup runs when the name matches the checked literal, or when
        // OriginalFontName is set and differs from Name ignoring case.
        bool lookupOriginal = font.Name.ToLower().Equals(PdfNamedAction.b("", 15))
            || (!string.IsNullOrEmpty(font.OriginalFontName)
                && !font.Name.ToLower().Equals(font.OriginalFontName.ToLower()));

        if (lookupOriginal)
        {
            string originalName = font.OriginalFontName.ToLowerInvariant();
            // Cache keys are the lowercase name plus a style suffix. The styled key is tried
            // first, then the bare original name.
            string styledName = originalName + FontStyleToName(font.Style);

            if (GetFontCache().Count > 0 && GetFontCache().ContainsKey(styledName))
            {
                CachedFontEntry styledEntry = GetFontCache()[styledName];
                PrivateFontCollection styledCollection = styledEntry.GetFontCollection();
                // The substitute takes the first family of the cached collection but keeps the
                // requested size and style.
                font = new Font(styledCollection.Families[0], font.Size, font.Style);
                SetFontReplaced(true);
            }
            else if (GetFontCache().Count > 0 && GetFontCache().ContainsKey(originalName))
            {
                CachedFontEntry originalEntry = GetFontCache()[originalName];
                PrivateFontCollection originalCollection = originalEntry.GetFontCollection();
                font = new Font(originalCollection.Families[0], font.Size, font.Style);
                SetFontReplaced(true);
            }
        }

        // The cache path is taken when the requested name is in the embedded-name list, when all
        // fonts are embedded, or when the font cache is enabled.
        bool useCachedFont = (GetEmbeddedFontNames().Count > 0
                              && !string.IsNullOrEmpty(fontName.Trim())
                              && GetEmbeddedFontNames().Contains(fontName))
                             || IsEmbedAllFonts()
                             || IsFontCacheEnabled();

        if (!useCachedFont)
        {
            // If the direct constructor throws, this falls back to the constructor taking true and
            // the System.Drawing font.
            try
            {
                pdfFont = new PdfTrueTypeFont(font, size, unicode);
                pdfFont.InternalFontName = font.Name;
            }
            catch (Exception)
            {
                pdfFont = new PdfTrueTypeFont(true, font);
            }
            return pdfFont;
        }

        try
        {
            string lowerName = font.Name.ToLowerInvariant();
            string key = lowerName + FontStyleToName(font.Style);

            // A cache miss, or a disabled cache, builds the font from the System.Drawing font. A
            // hit prefers the entry's file path over its stream.
            if (!IsFontCacheEnabled() || !GetFontCache().ContainsKey(key))
            {
                pdfFont = new PdfTrueTypeFont(true, font);
            }
            else
            {
                CachedFontEntry entry = GetFontCache()[key];
                if (!string.IsNullOrEmpty(entry.GetFontPath()))
                {
                    pdfFont = new PdfTrueTypeFont(entry.GetFontPath(), font.Size, (PdfFontStyle)font.Style);
                }
                else if (entry.GetFontStream() != null)
                {
                    // The stream is rewound because it may already have been read when an earlier
                    // font was created from it.
                    entry.GetFontStream().Position = 0L;
                    pdfFont = new PdfTrueTypeFont(entry.GetFontStream(), font.Size, (PdfFontStyle)font.Style);
                }
                // Loading straight from the cache clears the replaced flag that the original-name
                // lookup may have set.
                SetFontReplaced(false);
            }
        }
        catch (Exception)
        {
            // Any failure on the cache path falls back to the direct constructor, using the
            // measured size and the Unicode flag.
            pdfFont = new PdfTrueTypeFont(font, size, unicode);
            pdfFont.InternalFontName = font.Name;
        }

        return pdfFont;
    }

    private void FlushPendingRedraw()
    {
        // graphicsReset is cleared before ApplyClip runs, and nothing happens unless
        // MarkRedrawPending has marked the clip dirty.
        if (clipDirty)
        {
            graphicsReset = false;
            ApplyClip();
        }
    }

    private void ClearState()
    {
    }

    private void MarkRedrawPending()
    {
        clipDirty = true;
    }

    /// <summary>
    /// The cap is drawn at points[endIndex], oriented along the segment from startIndex. Caps other
    /// than Triangle and Round draw nothing.
    /// </summary>
    private void DrawLineCap(LineCap cap, PointF[] points, int startIndex, int endIndex, float width, PdfBrush brush)
    {
        switch (cap)
        {
            case LineCap.Triangle:
                PointF end = points[endIndex];
                PointF start = points[startIndex];
                float endX = end.X;
                float endY = end.Y;
                float dx = endX - start.X;
                float dy = endY - start.Y;
                // Example: start (0,0), end (10,0), width 2 gives the unit vector (1,0), offsetX 0
                // and offsetY 2. That yields left (10,2), right (10,-2) and tip (12,0).
                float length = (float)Math.Sqrt((double)(dx * dx + dy * dy));
                float unitX = dx / length;
                float unitY = dy / length;
                float offsetX = unitY * width;
                float offsetY = unitX * width;
                float leftX = endX - offsetX;
                float leftY = endY + offsetY;
                float rightX = endX + offsetX;
                float rightY = endY - offsetY;
                float tipX = endX + offsetY;
                float tipY = endY + offsetX;
                PointF right = new PointF(rightX, rightY);
                PointF left = new PointF(leftX, leftY);
                PointF tip = new PointF(tipX, tipY);
                PointF[] triangle = new PointF[] { right, tip, left };
                GetCanvas().DrawPolygon(brush, triangle);
                return;

            case LineCap.Round:
                SizeF capSize = new SizeF(width, width);
                // The end point is used as the top-left corner of a width-by-width square, not as
                // the ellipse centre.
                RectangleF capBounds = new RectangleF(points[endIndex], capSize);
                GetCanvas().DrawEllipse(brush, capBounds);
                return;

            default:
                break;
        }
    }

    /// <summary>
    /// Returns a factor of at most 1 that shrinks the text to the bounds width, and returns the
    /// measured size through textSize. Empty text returns 1 with textSize equal to bounds.Size.
    /// </summary>
    private float GetFitScale(string text, PdfFontBase font, RectangleF bounds, out SizeF textSize, PdfStringFormat format)
    {
        float scale = 0f;

        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        scale = 1f;
        textSize = bounds.Size;

        if (text.Length <= 0)
        {
            return scale;
        }

        if (format == null)
        {
            format = new PdfStringFormat();
        }

        // This mutates the caller's format when one is passed, switching on trailing-space
        // measurement for text ending with the checked suffix.
        if (text.EndsWith(PdfNamedAction.b("", 6)))
        {
            format.MeasureTrailingSpaces = true;
        }

        textSize = font.MeasureString(text, format);

        // A width of zero or less, or one at about int.MaxValue or above, counts as unbounded and
        // keeps the scale at 1. Example: bounds width 100 and measured width 250 give a scale of
        // 0.4.
        if (bounds.Width > 0f
            && bounds.Width < 2.1474836E+09f
            && textSize.Width > bounds.Width
            && textSize.Width > 0f)
        {
            scale = bounds.Width / textSize.Width;
        }

        return scale;
    }

    private PdfGraphicsUnit ConvertGraphicsUnit(GraphicsUnit unit)
    {
        switch (unit)
        {
            // Display maps to Pixel, and any unlisted unit, such as World, falls back to Point.
            case GraphicsUnit.Display:
                return PdfGraphicsUnit.Pixel;
            case GraphicsUnit.Pixel:
                return PdfGraphicsUnit.Pixel;
            case GraphicsUnit.Point:
                return PdfGraphicsUnit.Point;
            case GraphicsUnit.Inch:
                return PdfGraphicsUnit.Inch;
            case GraphicsUnit.Document:
                return PdfGraphicsUnit.Document;
            case GraphicsUnit.Millimeter:
                return PdfGraphicsUnit.Millimeter;
            default:
                return PdfGraphicsUnit.Point;
        }
    }

    private PdfPen ConvertPen(Pen pen, out float opacity, bool flag)
    {
        float brushOpacity = 0f;
        PdfPen pdfPen = null;

        try
        {
            // A colour the cast rejects with ArgumentException is replaced by Color.Empty.
            pdfPen = new PdfPen((PdfRGBColor)pen.Color);
        }
        catch (ArgumentException)
        {
            pdfPen = new PdfPen((PdfRGBColor)Color.Empty);
        }
        pdfPen.DashStyle = ConvertDashStyle(pen.DashStyle);

        // The dash offset and pattern are copied only for non-solid styles.
        if (pdfPen.DashStyle != PdfDashStyle.Solid)
        {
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
            Color color = pen.Color;
            // Opacity is alpha over 255; for example, A = 128 gives about 0.502.
            opacity = color.A / 255f;
        }
        catch (ArgumentException)
        {
            opacity = 0f;
        }

        if (pen.Brush == null)
        {
            return pdfPen;
        }

        PdfBrush brush = ConvertBrush(pen.Brush, out brushOpacity);
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;

        // A converted brush replaces the pen colour and supplies the opacity, unless it is a solid
        // brush with alpha 0, which leaves the colour-based values in place.
        if (solidBrush == null || solidBrush.Color.A != 0)
        {
            pdfPen.Brush = brush;
            opacity = brushOpacity;
        }

        return pdfPen;
    }
}
