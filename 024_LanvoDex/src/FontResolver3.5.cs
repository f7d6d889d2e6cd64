/*
 * Converts System.Drawing fonts, pens and units into their PDF counterparts, measures how far text
 * must shrink to fit a width, and draws triangle or round line caps onto the canvas. ResolveFont
 * uses a resource map of cached fonts and a suspended flag: its first half may swap the font for
 * one from a cached private font collection and set the flag, and its second half uses the flag to
 * build the PDF font from the cached file path or stream, then clears it. MarkPending and
 * FlushPending share a pending-state flag that decides whether FlushPending reapplies the clip.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal partial class FontResolver3 : IDisposable
{
    private PdfFontBase ResolveFont(string text, Font font)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        bool unicode;
        // Under PDF/A-1B, text is always encoded as Unicode; otherwise only text with Unicode
        // characters is.
        if (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)
        {
            unicode = PdfString.HasUnicodeChars(text);
        }
        else
        {
            unicode = true;
        }

        float size = font.Size;
        if (font.Name == PdfNamedAction.b("", 14))
        {
            unicode = true;
        }

        PdfFontBase result = null;
        // The name is captured before any swap below, so the excluded-names check tests the
        // caller's font name, not a cached family name.
        string fontName = font.Name;

        // The resource map is tried first with the style suffix appended and then with the bare
        // original name. On a hit, the font is rebuilt from the cached collection's first family
        // at the same size and style. The suspended flag is set so the branch below loads the
        // cached file.
        if (font.Name.ToLower().Equals(PdfNamedAction.b("", 14))
            || (!string.IsNullOrEmpty(font.OriginalFontName)
                && !font.Name.ToLower().Equals(font.OriginalFontName.ToLower())))
        {
            string originalName = font.OriginalFontName.ToLowerInvariant();
            string styledName = originalName + this.ToFontStyleName(font.Style);
            if ((this.GetResourceMap().Count > 0) && this.GetResourceMap().ContainsKey(styledName))
            {
                CachedFont cachedFont = this.GetResourceMap()[styledName];
                PrivateFontCollection fontCollection = cachedFont.GetFontCollection();
                font = new Font(fontCollection.Families[0], font.Size, font.Style);
                this.SetIsSuspended(true);
            }
            else if ((this.GetResourceMap().Count > 0) && this.GetResourceMap().ContainsKey(originalName))
            {
                CachedFont cachedFont = this.GetResourceMap()[originalName];
                PrivateFontCollection fontCollection = cachedFont.GetFontCollection();
                font = new Font(fontCollection.Families[0], font.Size, font.Style);
                this.SetIsSuspended(true);
            }
        }

        // If the name is not excluded, stroke-only mode is off and nothing was swapped, the font
        // is built the ordinary way.
        bool useCachedFont = ((this.GetExcludedNames().Count > 0)
                && !string.IsNullOrEmpty(fontName.Trim())
                && this.GetExcludedNames().Contains(fontName))
            || this.GetIsStrokeOnly()
            || this.GetIsSuspended();

        if (!useCachedFont)
        {
            try
            {
                result = new PdfTrueTypeFont(font, size, unicode);
                result.InternalFontName = font.Name;
            }
            catch (Exception)
            {
                // If the ordinary constructor throws, the fallback constructor is used with only
                // the font.
                result = new PdfTrueTypeFont(true, font);
            }
            return result;
        }

        try
        {
            string lowerName = font.Name.ToLowerInvariant();
            // The key is built from the possibly swapped font's name plus its style suffix. If it
            // is missing or nothing was swapped, the fallback constructor is used and the
            // suspended flag stays as it was.
            string key = lowerName + this.ToFontStyleName(font.Style);
            if (!this.GetIsSuspended() || !this.GetResourceMap().ContainsKey(key))
            {
                result = new PdfTrueTypeFont(true, font);
                return result;
            }

            CachedFont cached = this.GetResourceMap()[key];
            if (!string.IsNullOrEmpty(cached.GetFontPath()))
            {
                result = new PdfTrueTypeFont(cached.GetFontPath(), font.Size, (PdfFontStyle)font.Style);
            }
            else if (cached.GetFontStream() != null)
            {
                // The stream is rewound because an earlier read may have left its position at the
                // end.
                cached.GetFontStream().Position = 0L;
                result = new PdfTrueTypeFont(cached.GetFontStream(), font.Size, (PdfFontStyle)font.Style);
            }
            // The flag is cleared so the next call does not reuse the cached file.
            this.SetIsSuspended(false);
        }
        catch (Exception)
        {
            // Any failure while loading the cached file falls back to the ordinary constructor
            // with the original Unicode choice.
            result = new PdfTrueTypeFont(font, size, unicode);
            result.InternalFontName = font.Name;
        }
        return result;
    }

    private void FlushPending()
    {
        // With nothing pending, the clip is not reapplied.
        if (!hasPendingState)
        {
            return;
        }
        disposed = false;
        this.ApplyClip();
    }

    private void ResetState2()
    {
    }

    private void MarkPending()
    {
        // Nothing shown here clears this flag, so once it is set, every later FlushPending
        // reapplies the clip.
        hasPendingState = true;
    }

    private void DrawLineCap(LineCap cap, PointF[] points, int fromIndex, int toIndex, float width, PdfBrush brush)
    {
        switch (cap)
        {
            case LineCap.Triangle:
            {
                PointF tip = points[toIndex];
                PointF previous = points[fromIndex];
                float x = tip.X;
                float y = tip.Y;
                float dx = x - previous.X;
                float dy = y - previous.Y;
                // The segment from the previous point to the tip gives a unit direction, scaled by
                // the pen width into offsets around the tip. If the two points coincide, the
                // length is 0 and the coordinates become NaN.
                float length = (float)Math.Sqrt((double)((dx * dx) + (dy * dy)));
                float unitX = dx / length;
                float unitY = dy / length;
                float offsetX = unitY * width;
                float offsetY = unitX * width;
                PointF left = new PointF(x - offsetX, y + offsetY);
                PointF right = new PointF(x + offsetX, y - offsetY);
                PointF apex = new PointF(x + offsetY, y + offsetX);
                PointF[] triangle = new PointF[] { right, apex, left };
                this.Canvas().DrawPolygon(brush, triangle);
                break;
            }
            case LineCap.Round:
            {
                SizeF capSize = new SizeF(width, width);
                // The ellipse's bounding box starts at the end point and is width by width in
                // size. Caps other than triangle and round draw nothing.
                RectangleF capBounds = new RectangleF(points[toIndex], capSize);
                this.Canvas().DrawEllipse(brush, capBounds);
                break;
            }
        }
    }

    private float MeasureFitScale(string text, PdfFontBase font, RectangleF bounds, out SizeF size, PdfStringFormat format)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        float scale = 1f;
        size = bounds.Size;
        if (text.Length <= 0)
        {
            return scale;
        }
        if (format == null)
        {
            format = new PdfStringFormat();
        }
        // Trailing spaces are measured only when the text ends with the given string.
        if (text.EndsWith(PdfNamedAction.b("", 17)))
        {
            format.MeasureTrailingSpaces = true;
        }
        size = font.MeasureString(text, format);
        // Scaling happens only when the box has a usable positive width below about 2.147e9 and
        // the text is wider than it. For example, a box 100 wide and a measured width of 250 give
        // a scale of 0.4. Narrower text keeps 1.
        if ((bounds.Width > 0f) && (bounds.Width < 2.1474836E+09f)
            && (size.Width > bounds.Width) && (size.Width > 0f))
        {
            scale = bounds.Width / size.Width;
        }
        return scale;
    }

    private PdfGraphicsUnit ConvertUnit(GraphicsUnit unit)
    {
        switch (unit)
        {
            // Display maps to pixels. Any unit not listed, such as World, falls through to points.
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
        }
        return PdfGraphicsUnit.Point;
    }

    private PdfPen ConvertPen(Pen pen, out float opacity, bool keepTriangleCap)
    {
        PdfPen result = null;
        try
        {
            // If the colour cast throws, an empty colour is used instead.
            result = new PdfPen((PdfRGBColor)pen.Color);
        }
        catch (ArgumentException)
        {
            result = new PdfPen((PdfRGBColor)Color.Empty);
        }
        result.DashStyle = this.ToDashStyle(pen.DashStyle);
        if (result.DashStyle != PdfDashStyle.Solid)
        {
            // The dash offset and pattern are copied only for non-solid styles.
            result.DashOffset = pen.DashOffset;
            result.DashPattern = pen.DashPattern;
        }

        result.LineCap = this.ToLineCap(pen.StartCap);
        result.LineCap = this.ToLineCap(pen.EndCap);
        result.LineJoin = this.ToLineJoin(pen.LineJoin);
        result.MiterLimit = pen.MiterLimit;
        result.Width = pen.Width;

        try
        {
            Color color = pen.Color;
            // Opacity is the colour's alpha scaled to 0–1, so A=128 gives about 0.502.
            opacity = color.A / 255f;
        }
        catch (ArgumentException)
        {
            opacity = 0f;
        }

        if (pen.Brush == null)
        {
            return result;
        }

        float brushOpacity;
        PdfBrush brush = this.ToPdfBrush(pen.Brush, out brushOpacity);
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        // A solid brush with zero alpha is ignored: the pen keeps its colour and its colour-based
        // opacity. Any other brush replaces both.
        if (solidBrush != null)
        {
            PdfRGBColor brushColor = solidBrush.Color;
            if (brushColor.A == 0)
            {
                return result;
            }
        }

        result.Brush = brush;
        opacity = brushOpacity;
        return result;
    }
}
