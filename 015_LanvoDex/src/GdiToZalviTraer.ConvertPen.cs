/*
 * Helpers that turn GDI+ drawing inputs (fonts, pens, line caps, graphics units and text fitting)
 * into PDF library objects and canvas calls. CreateFallbackFont picks a PdfTrueTypeFont through a
 * chain of checks: the conformance level, a resource cache of embedded fonts, a filter name list,
 * and a raster or suspended mode. It uses the shared suspended flag to carry a cache hit from its
 * first phase to its second. ConvertPen maps pen settings one by one and lets a visible brush
 * override the pen colour. MarkDirty and FlushPending share the clipChanged flag, so a clip change
 * is applied only when it is flushed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class GdiToZalviTraer : IDisposable
{
    /// <summary>
    /// Returns a TrueType font for drawing text. The font and size passed in may be swapped for a
    /// family loaded from an embedded-font cache entry.
    /// </summary>
    private PdfFontBase CreateFallbackFont(string text, Font font)
    {
        float fontSize = 0f;
        PdfFontBase result;
        string fontName;
        string originalFontName;
        string fontKey;
        string styledName;
        EmbeddedFont fontStreamInfo;
        PrivateFontCollection privateFontCollection;
        bool useOriginalFont;
        bool useCachedFont;
        bool isUnicode = false;

        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        // Unicode encoding is forced under PDF/A-1B. Otherwise it is used only when the text has
        // non-ASCII characters, and one specific font name also forces it.
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            isUnicode = true;
        }
        else
        {
            isUnicode = PdfString.HasNonAsciiChars(text);
        }
        // Captured before the font can be replaced below, so both constructor paths use the
        // caller's size.
        fontSize = font.Size;
        if (font.Name == PdfNamedAction.b("", 17))
        {
            isUnicode = true;
        }
        result = null;
        fontName = font.Name;

        // The original font name is consulted either for one specific name or when it differs from
        // Name, ignoring case.
        useOriginalFont = font.Name.ToLower().Equals(PdfNamedAction.b("", 17));
        if (!useOriginalFont)
        {
            if (!string.IsNullOrEmpty(font.OriginalFontName))
            {
                if (!font.Name.ToLower().Equals(font.OriginalFontName.ToLower()))
                {
                    useOriginalFont = true;
                }
            }
        }
        if (useOriginalFont)
        {
            originalFontName = font.OriginalFontName.ToLowerInvariant();
            styledName = originalFontName + ToFontStyleAction(font.Style);
            // The lookup tries the name plus a style suffix first, then the bare original name. A
            // hit rebuilds the font from the first family of the cached private collection, and
            // SetSuspended(true) sends control to the cache branch further down.
            if (GetResourceCache().Count > 0 && GetResourceCache().ContainsKey(styledName))
            {
                fontStreamInfo = GetResourceCache()[styledName];
                privateFontCollection = fontStreamInfo.GetFontCollection();
                font = new Font(privateFontCollection.Families[0], font.Size, font.Style);
                SetSuspended(true);
            }
            else if (GetResourceCache().Count > 0 && GetResourceCache().ContainsKey(originalFontName))
            {
                fontStreamInfo = GetResourceCache()[originalFontName];
                privateFontCollection = fontStreamInfo.GetFontCollection();
                font = new Font(privateFontCollection.Families[0], font.Size, font.Style);
                SetSuspended(true);
            }
        }

        useCachedFont = false;
        // A font whose name is in the filter list skips the direct path, even when no cache hit
        // occurred.
        if (GetFilterNames().Count > 0)
        {
            if (!string.IsNullOrEmpty(fontName.Trim()))
            {
                if (GetFilterNames().Contains(fontName))
                {
                    useCachedFont = true;
                }
            }
        }
        // Direct path, used when nothing is filtered, raster output is off and no cache hit
        // happened. A failure in the full constructor falls back to the boolean-flag constructor.
        if (!useCachedFont && !GetUseRaster() && !GetSuspended())
        {
            try
            {
                result = new PdfTrueTypeFont(font, fontSize, isUnicode);
                result.InternalFontName = font.Name;
            }
            catch (Exception)
            {
                result = new PdfTrueTypeFont(true, font);
            }
            return result;
        }

        try
        {
            // This key is built from the current font name, which after a cache hit is the private
            // family's name. It is not the name the caller passed.
            fontKey = font.Name.ToLowerInvariant() + ToFontStyleAction(font.Style);
            if (!GetSuspended() || !GetResourceCache().ContainsKey(fontKey))
            {
                result = new PdfTrueTypeFont(true, font);
            }
            else
            {
                fontStreamInfo = GetResourceCache()[fontKey];
                // A cached entry is used by its name if it has one, otherwise by its stream. The
                // stream is rewound first because an earlier read may have left its position at
                // the end.
                if (!string.IsNullOrEmpty(fontStreamInfo.GetName()))
                {
                    result = new PdfTrueTypeFont(fontStreamInfo.GetName(), font.Size, (PdfFontStyle)font.Style);
                }
                else if (fontStreamInfo.GetStream() != null)
                {
                    fontStreamInfo.GetStream().Position = 0L;
                    result = new PdfTrueTypeFont(fontStreamInfo.GetStream(), font.Size, (PdfFontStyle)font.Style);
                }
                // Clears the flag raised by the cache lookup, so the next call starts unsuspended.
                SetSuspended(false);
            }
        }
        catch (Exception)
        {
            // Any failure in the cache branch falls back to the font, size and encoding worked out
            // above.
            result = new PdfTrueTypeFont(font, fontSize, isUnicode);
            result.InternalFontName = font.Name;
        }
        return result;
    }

    private void FlushPending()
    {
        // Tracking is switched off before ApplyClip runs, and the clip is applied only if
        // MarkDirty was called since.
        if (clipChanged)
        {
            enableTracking = false;
            ApplyClip();
        }
    }

    private void ClearPendingState()
    {
    }

    private void MarkDirty()
    {
        clipChanged = true;
    }

    /// <summary>
    /// The cap is drawn at points[endIndex], and the segment from startIndex to endIndex gives its
    /// direction. Cap styles other than Triangle and Round draw nothing.
    /// </summary>
    private void DrawLineCap(LineCap cap, PointF[] points, int startIndex, int endIndex, float size, PdfBrush brush)
    {
        switch (cap)
        {
            case LineCap.Triangle:
                PointF endPoint = points[endIndex];
                PointF startPoint = points[startIndex];
                float x = endPoint.X;
                float y = endPoint.Y;
                float dx = x - startPoint.X;
                float dy = y - startPoint.Y;
                float length = (float)Math.Sqrt(dx * dx + dy * dy);
                // The unit vector gives a triangle with two corners perpendicular to the segment
                // and a tip along it. For start (0,0), end (10,0) and size 2, the corners are
                // (10,-2) and (10,2) and the tip is (12,0).
                float unitX = dx / length;
                float unitY = dy / length;
                float offsetX = unitY * size;
                float offsetY = unitX * size;
                float x2 = x - offsetX;
                float y2 = y + offsetY;
                float x3 = x + offsetX;
                float y3 = y - offsetY;
                float x4 = x + offsetY;
                float y4 = y + offsetX;
                PointF corner1 = new PointF(x3, y3);
                PointF corner2 = new PointF(x2, y2);
                PointF tip = new PointF(x4, y4);
                PointF[] trianglePoints = new PointF[3] { corner1, tip, corner2 };
                GetCanvas().DrawPolygon(brush, trianglePoints);
                break;
            case LineCap.Round:
                {
                    SizeF capSize = new SizeF(size, size);
                    // The endpoint becomes the top-left corner of the ellipse's size-by-size
                    // bounding box, not its centre.
                    RectangleF rect = new RectangleF(points[endIndex], capSize);
                    GetCanvas().DrawEllipse(brush, rect);
                    break;
                }
        }
    }

    /// <summary>
    /// Returns the horizontal factor needed to fit the text into bounds and outputs its measured
    /// size. Empty text returns 1 and outputs bounds.Size without measuring.
    /// </summary>
    private float ComputeTextScale(string text, PdfFontBase font, RectangleF bounds, out SizeF size, PdfStringFormat format)
    {
        float result = 0f;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        result = 1f;
        size = bounds.Size;
        if (text.Length <= 0)
        {
            return result;
        }
        if (format == null)
        {
            format = new PdfStringFormat();
        }
        // When the text ends with this string, the caller's format object is changed in place to
        // measure trailing spaces.
        if (text.EndsWith(PdfNamedAction.b("", 4)))
        {
            format.MeasureTrailingSpaces = true;
        }
        size = font.MeasureString(text, format);
        // The factor shrinks only when the measured width exceeds a positive width below about
        // int.MaxValue, so zero or huge widths mean no limit. For example, bounds 100 and text 200
        // wide give 0.5, and text never grows.
        if (bounds.Width > 0f)
        {
            if (bounds.Width < 2.1474836E+09f)
            {
                if (size.Width > bounds.Width)
                {
                    if (size.Width > 0f)
                    {
                        result = bounds.Width / size.Width;
                    }
                }
            }
        }
        return result;
    }

    private PdfGraphicsUnit ConvertGraphicsUnit(GraphicsUnit unit)
    {
        switch (unit)
        {
            // World and any unit not listed map to points, and Display maps to pixels.
            default:
                return PdfGraphicsUnit.Point;
            case GraphicsUnit.Inch:
                return PdfGraphicsUnit.Inch;
            case GraphicsUnit.Display:
                return PdfGraphicsUnit.Pixel;
            case GraphicsUnit.Point:
                return PdfGraphicsUnit.Point;
            case GraphicsUnit.Pixel:
                return PdfGraphicsUnit.Pixel;
            case GraphicsUnit.Document:
                return PdfGraphicsUnit.Document;
            case GraphicsUnit.Millimeter:
                return PdfGraphicsUnit.Millimeter;
            case GraphicsUnit.World:
                return PdfGraphicsUnit.Point;
        }
    }

    private PdfPen ConvertPen(Pen pen, out float alpha, bool reserved)
    {
        PdfPen pdfPen = null;
        try
        {
            // A pen colour that the PdfRGBColor conversion rejects with ArgumentException is
            // replaced by Color.Empty.
            pdfPen = new PdfPen((PdfRGBColor)pen.Color);
        }
        catch (ArgumentException)
        {
            pdfPen = new PdfPen((PdfRGBColor)Color.Empty);
        }
        pdfPen.DashStyle = ToDashStyle(pen.DashStyle);
        // The dash offset and pattern are copied only for non-solid styles.
        if (pdfPen.DashStyle != PdfDashStyle.Solid)
        {
            pdfPen.DashOffset = pen.DashOffset;
            pdfPen.DashPattern = pen.DashPattern;
        }
        pdfPen.LineCap = ToLineCap(pen.StartCap);
        pdfPen.LineCap = ToLineCap(pen.EndCap);
        pdfPen.LineJoin = ToLineJoin(pen.LineJoin);
        pdfPen.MiterLimit = pen.MiterLimit;
        pdfPen.Width = pen.Width;
        try
        {
            Color penColor = pen.Color;
            // Alpha is scaled from 0–255 to 0–1, so A = 51 gives 0.2.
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
            PdfSolidBrush pdfSolidBrush = pdfBrush as PdfSolidBrush;
            bool applyBrush = true;
            // A solid brush with zero alpha is ignored. Any other converted brush replaces the pen
            // colour, and its alpha replaces the colour's.
            if (pdfSolidBrush != null)
            {
                PdfRGBColor color = pdfSolidBrush.Color;
                applyBrush = color.Alpha != 0;
            }
            if (applyBrush)
            {
                pdfPen.Brush = pdfBrush;
                alpha = brushAlpha;
            }
        }
        return pdfPen;
    }
}
