/*
 * Converts System.Drawing fonts, pens, units and line caps into their PDF counterparts and
 * measures text for the PDF graphics adapter. CreatePdfFont picks a font source in turn: a
 * registered private font collection, a custom font entry looked up by lowercase name plus style
 * key, or a TrueType font built from the GDI font, with exceptions falling back to another
 * constructor. MeasureFontScale returns a horizontal shrink factor so text fits a width. ToPdfPen
 * copies pen settings and alpha, and a non-transparent pen brush overrides both.
 * MarkFontCacheDirty sets the clipChanged flag, and RestoreFontState reapplies the clip when that
 * flag is set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : System.IDisposable
{
    // Methods
    private PdfFontBase CreatePdfFont(string pdfString, Font font)
    {
        if (pdfString == null)
        {
            throw new ArgumentNullException("pdfString");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }

        bool isUnicode;
        // Under PDF/A-1b the text is always treated as Unicode; otherwise the string's own content
        // decides.
        if (PdfNewDocument.ConformanceLevel != PdfConformanceLevel.Pdf_A1B)
        {
            isUnicode = PdfString.IsUnicode(pdfString);
        }
        else
        {
            isUnicode = true;
        }

        // The size is taken before the font may be swapped for a private-font copy, and the
        // fallback constructors use this size.
        float size = font.Size;
        if (font.Name == "Arial Unicode MS")
        {
            isUnicode = true;
        }

        PdfFontBase pdfFont = null;
        string fontName = font.Name;

        // Entered for Arial Unicode MS, or when an original font name exists and differs from the
        // current name ignoring case.
        if (font.Name.ToLower().Equals("arial unicode ms")
            || (!string.IsNullOrEmpty(font.OriginalFontName)
                && !font.Name.ToLower().Equals(font.OriginalFontName.ToLower())))
        {
            string originalName = font.OriginalFontName.ToLowerInvariant();
            // The lookup tries the name with the style key first, then the bare original name.
            string styledName = originalName + this.GetFontStyleKey(font.Style);
            if (this.GetFontEntries().Count > 0 && this.GetFontEntries().ContainsKey(styledName))
            {
                CustomFontEntry entry = this.GetFontEntries()[styledName];
                PrivateFontCollection collection = entry.GetFontCollection();
                // The font is rebuilt from the collection's first family, keeping the requested
                // size and style.
                font = new Font(collection.Families[0], font.Size, font.Style);
                this.SetUsingPrivateFont(true);
            }
            else if (this.GetFontEntries().Count > 0 && this.GetFontEntries().ContainsKey(originalName))
            {
                CustomFontEntry entry = this.GetFontEntries()[originalName];
                PrivateFontCollection collection = entry.GetFontCollection();
                font = new Font(collection.Families[0], font.Size, font.Style);
                this.SetUsingPrivateFont(true);
            }
        }

        // fontName was read before any swap, so this check uses the requested name, not the
        // private family name.
        bool isListed = this.GetCustomFontNames().Count > 0
            && !string.IsNullOrEmpty(fontName.Trim())
            && this.GetCustomFontNames().Contains(fontName);

        // Fast path when the name is not listed, loading is not forced and no custom entries
        // exist. A failed GDI-based build falls back to the two-argument constructor.
        if (!isListed && !this.ForceCustomFontLoading() && !this.HasCustomFontEntries())
        {
            try
            {
                pdfFont = new PdfTrueTypeFont(font, size, isUnicode);
                ((PdfTrueTypeFont) pdfFont).InternalFontName = font.Name;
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
            // The key is the lowercase name plus the style key, so each style of a family is
            // registered separately.
            string key = lowerName + this.GetFontStyleKey(font.Style);
            if (this.HasCustomFontEntries() && this.GetFontEntries().ContainsKey(key))
            {
                CustomFontEntry entry = this.GetFontEntries()[key];
                // A file path wins over a stream. If the entry has neither, pdfFont stays null and
                // is returned as null.
                if (!string.IsNullOrEmpty(entry.GetFilePath()))
                {
                    pdfFont = new PdfTrueTypeFont(entry.GetFilePath(), font.Size, (PdfFontStyle) font.Style);
                }
                else if (entry.GetStream() != null)
                {
                    // The stream is rewound so a stream already read for an earlier font is read
                    // again from its start.
                    entry.GetStream().Position = 0L;
                    pdfFont = new PdfTrueTypeFont(entry.GetStream(), font.Size, (PdfFontStyle) font.Style);
                }
                this.SetUsingPrivateFont(false);
            }
            else
            {
                pdfFont = new PdfTrueTypeFont(true, font);
            }
        }
        catch (Exception)
        {
            // Any failure on the custom path falls back to building the font from the GDI font.
            pdfFont = new PdfTrueTypeFont(font, size, isUnicode);
            ((PdfTrueTypeFont) pdfFont).InternalFontName = font.Name;
        }
        return pdfFont;
    }

    private void RestoreFontState()
    {
        // The clip is reapplied only after MarkFontCacheDirty has set clipChanged; isClipStale is
        // cleared before ApplyClip runs.
        if (this.clipChanged)
        {
            this.isClipStale = false;
            this.ApplyClip();
        }
    }

    private void ResetPendingState()
    {
    }

    private void MarkFontCacheDirty()
    {
        this.clipChanged = true;
    }

    private void DrawLineCap(
        LineCap cap,
        PointF[] points,
        int fromIndex,
        int toIndex,
        float size,
        PdfBrush brush)
    {
        // Only Triangle and Round draw anything; every other cap is ignored.
        switch (cap)
        {
            case LineCap.Triangle:
            {
                PointF end = points[toIndex];
                PointF start = points[fromIndex];
                float endX = end.X;
                float endY = end.Y;
                float dx = endX - start.X;
                float dy = endY - start.Y;
                float length = (float) Math.Sqrt((double) ((dx * dx) + (dy * dy)));
                float unitX = dx / length;
                float unitY = dy / length;
                // The offsets are perpendicular to the segment direction. Example: from (0,0) to
                // (10,0) with size 2, the unit vector is (1,0), so left=(10,-2), tip=(12,0) and
                // right=(10,2).
                float offsetX = unitY * size;
                float offsetY = unitX * size;
                PointF left = new PointF(endX + offsetX, endY - offsetY);
                PointF right = new PointF(endX - offsetX, endY + offsetY);
                PointF tip = new PointF(endX + offsetY, endY + offsetX);
                PointF[] triangle = new PointF[] { left, tip, right };
                this.GetCanvas().DrawPolygon(brush, triangle);
                return;
            }
            case LineCap.Round:
            {
                SizeF ellipseSize = new SizeF(size, size);
                // The circle's top-left corner sits at the end point, not its centre.
                RectangleF ellipseBounds = new RectangleF(points[toIndex], ellipseSize);
                this.GetCanvas().DrawEllipse(brush, ellipseBounds);
                return;
            }
        }
    }

    private float MeasureFontScale(
        string composedText,
        PdfFontBase font,
        RectangleF bounds,
        out SizeF textSize,
        PdfStringFormat format)
    {
        if (composedText == null)
        {
            throw new ArgumentNullException("composedText");
        }
        if (font == null)
        {
            throw new ArgumentNullException(nameof(font));
        }

        float scale = 1f;
        // Empty text returns scale 1, and textSize is then the bounds size.
        textSize = bounds.Size;
        if (composedText.Length <= 0)
        {
            return scale;
        }

        if (format == null)
        {
            format = new PdfStringFormat();
        }
        // Trailing spaces are counted only when the text ends in one, and the flag is set on the
        // caller's format object.
        if (composedText.EndsWith(" "))
        {
            format.MeasureTrailingSpaces = true;
        }

        textSize = font.MeasureString(composedText, format);
        // The scale shrinks only when the text is wider than a positive bounds width below the
        // limit. Example: bounds 100 and text 125 give 0.8.
        if (bounds.Width > 0f
            && bounds.Width < 2.1474836E+09f
            && textSize.Width > bounds.Width
            && textSize.Width > 0f)
        {
            scale = bounds.Width / textSize.Width;
        }
        return scale;
    }

    private PdfGraphicsUnit ToPdfGraphicsUnit(GraphicsUnit unit)
    {
        switch (unit)
        {
            // Display maps to Pixel; any unlisted unit falls through to Point.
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

    private PdfPen ToPdfPen(Pen pen, out float alpha, bool forceSolid)
    {
        PdfPen pdfPen;
        try
        {
            // If the colour conversion throws ArgumentException, the pen falls back to
            // Color.Empty.
            pdfPen = new PdfPen((PdfRGBColor) pen.Color);
        }
        catch (ArgumentException)
        {
            pdfPen = new PdfPen((PdfRGBColor) Color.Empty);
        }
        pdfPen.DashStyle = this.ToPdfDashStyle(pen.DashStyle);
        // The dash offset and pattern are copied only for non-solid styles.
        if (pdfPen.DashStyle != PdfDashStyle.Solid)
        {
            pdfPen.DashOffset = pen.DashOffset;
            pdfPen.DashPattern = pen.DashPattern;
        }
        pdfPen.LineCap = this.ToPdfLineCap(pen.StartCap);
        // Both caps write the same property, so the end cap is the one kept.
        pdfPen.LineCap = this.ToPdfLineCap(pen.EndCap);
        pdfPen.LineJoin = this.ToPdfLineJoin(pen.LineJoin);
        pdfPen.MiterLimit = pen.MiterLimit;
        pdfPen.Width = pen.Width;

        try
        {
            Color color = pen.Color;
            // Alpha is scaled to 0–1, so A=128 gives about 0.502.
            alpha = color.A / 255f;
        }
        catch (ArgumentException)
        {
            alpha = 0f;
        }

        if (pen.Brush != null)
        {
            float brushAlpha;
            PdfBrush brush = this.ConvertBrush(pen.Brush, out brushAlpha);
            PdfSolidBrush solidBrush = brush as PdfSolidBrush;
            // A brush replaces the pen's colour and alpha unless it is a solid brush whose colour
            // is fully transparent.
            if (solidBrush == null || solidBrush.Color.A != 0)
            {
                pdfPen.Brush = brush;
                alpha = brushAlpha;
            }
        }
        return pdfPen;
    }
}
