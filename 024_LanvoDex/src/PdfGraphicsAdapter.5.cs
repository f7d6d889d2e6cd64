/*
 * Converts System.Drawing objects into their LanvoDex PDF counterparts: fonts, pens, graphics
 * units, line caps and a width-fit scale for text. CreatePdfFont builds a PdfTrueTypeFont,
 * preferring cached custom fonts looked up by lowercase name plus a style suffix from
 * GetFontStyleAction, and otherwise falls back to the GDI font itself. ConvertPen copies color,
 * dashes, caps, join, miter and width, and relies on ConvertBrush when the pen carries a brush.
 * MarkRefreshPending sets the shared clipChanged flag, and ProcessPendingRefresh reads it to
 * reapply the clip state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : System.IDisposable
{
    #region Methods
    /// <summary>
    /// Throws on a null text or font. The Unicode decision made first only matters on the paths
    /// that build the font from the GDI font with an explicit encoding flag.
    /// </summary>
    private LanvoDex.Graphics.PdfFontBase CreatePdfFont(string text, System.Drawing.Font font)
    {
        bool isUnicode = false;
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("熔窮㚑舀宵泾", 2));
        if (font == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));

        // PDF/A-1B conformance always forces Unicode; otherwise the text's own characters decide.
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
            isUnicode = true;
        else
            isUnicode = PdfString.NeedsUnicode(text);

        PdfFontBase PreFont = null;
        float m_fSize;
        m_fSize = font.Size;

        if (font.Name == PdfNamedAction.DecryptString("", 2))
            isUnicode = true;

        // Keeps the requested name, because the block below may replace font with a cached family
        // and the private-font check must still use the original name.
        string fontName = font.Name;

        // When the name matches a fixed value or differs from OriginalFontName, the cache is
        // searched by the original name, first with the style suffix and then bare; a hit rebuilds
        // the font from the cached collection's first family and marks the font as replaced.
        if (font.Name.ToLower().Equals(PdfNamedAction.DecryptString("$", 2))
            || (!string.IsNullOrEmpty(font.OriginalFontName) && !font.Name.ToLower().Equals(font.OriginalFontName.ToLower())))
        {
            var name = font.OriginalFontName.ToLowerInvariant();
            var npfNname = name + this.GetFontStyleAction(font.Style);
            if (GetCachedFonts().Count > 0 && GetCachedFonts().ContainsKey(npfNname))
            {
                var CusFont = GetCachedFonts()[npfNname];
                var font2 = CusFont.GetFontCollection();
                font = new Font(font2.Families[0], font.Size, font.Style);
                this.SetFontReplaced(true);
            }
            else if (GetCachedFonts().Count > 0 && GetCachedFonts().ContainsKey(name))
            {
                var CusFont = GetCachedFonts()[name];
                var font2 = CusFont.GetFontCollection();
                font = new Font(font2.Families[0], font.Size, font.Style);
                this.SetFontReplaced(true);
            }
        }

        // The custom-font path runs when the requested name is a registered private font, or
        // custom fonts are enabled or present.
        if ((GetPrivateFontNames().Count > 0 && !string.IsNullOrEmpty(fontName.Trim()) && GetPrivateFontNames().Contains(fontName))
            || IsCustomFontEnabled() || HasCustomFonts())
        {
            try
            {
                var name = font.Name.ToLowerInvariant();
                var npfNname = name + this.GetFontStyleAction(font.Style);
                // Without cached custom fonts, or without an entry for this name and style, the
                // font is built directly from the GDI font.
                if (!HasCustomFonts() || !GetCachedFonts().ContainsKey(npfNname))
                    return new PdfTrueTypeFont(true, font);

                var CusFont = GetCachedFonts()[npfNname];
                // A file path is preferred over a stream; if the cached entry has neither, PreFont
                // stays null and null is returned.
                if (!string.IsNullOrEmpty(CusFont.GetFontFilePath()))
                {
                    PreFont = new PdfTrueTypeFont(CusFont.GetFontFilePath(), font.Size, (PdfFontStyle)font.Style);
                }
                else if (CusFont.GetFontStream() != null)
                {
                    // Rewinds the shared cached stream so each font built from it reads from the
                    // start.
                    CusFont.GetFontStream().Position = 0;
                    PreFont = new PdfTrueTypeFont(CusFont.GetFontStream(), font.Size, (PdfFontStyle)font.Style);
                }
                this.SetFontReplaced(false);
                return PreFont;
            }
            catch (Exception)
            {
                // Any failure on the custom path falls back to the GDI font with the original size
                // and the Unicode flag worked out above.
                PreFont = new PdfTrueTypeFont(font, m_fSize, isUnicode);
                PreFont.InternalFontName = font.Name;
                return PreFont;
            }
        }

        try
        {
            PreFont = new PdfTrueTypeFont(font, m_fSize, isUnicode);
            PreFont.InternalFontName = font.Name;
        }
        catch (Exception)
        {
            // If the sized constructor throws, the simpler constructor is tried instead.
            PreFont = new PdfTrueTypeFont(true, font);
        }
        return PreFont;
    }
    /// <summary>
    /// Reapplies the clip only when MarkRefreshPending has set clipChanged, and clears isDisposed
    /// at the same time.
    /// </summary>
    private void ProcessPendingRefresh()
    {
        if (clipChanged)
        {
            isDisposed = false;
            this.ApplyClipState();
        }
    }
    private void ResetState2()
    {
        return;
    }
    private void MarkRefreshPending()
    {
        clipChanged = true;
    }
    /// <summary>
    /// Draws the cap at points[capIndex], taking its direction from points[fromIndex]; any cap
    /// other than Triangle or Round draws nothing.
    /// </summary>
    private void DrawLineCap(System.Drawing.Drawing2D.LineCap lineCap, System.Drawing.PointF[] points, int fromIndex, int capIndex, float capSize, LanvoDex.Graphics.PdfBrush brush)
    {
        PointF startPoint;
        PointF endPoint;

        float sx, sy;
        float ddx;
        float ddy;
        float mdx;
        float mdy;
        float dx;
        float dy;
        float adx;
        float ady;
        float len;
        PointF point1;
        PointF point2;
        PointF point3;
        PointF[] pts;
        SizeF size;
        RectangleF rect;

        switch (lineCap)
        {
            default:
                return;

            case LineCap.Triangle:
                startPoint = points[capIndex];
                endPoint = points[fromIndex];
                sx = startPoint.X;
                sy = startPoint.Y;
                ddx = (sx - endPoint.X);
                ddy = (sy - endPoint.Y);

                // Example: cap point (10,0), other point (0,0), capSize 2 gives len 10, dx 0, dy
                // 2, so the triangle is (10,-2), (12,0), (10,2): a base across the line end with
                // its tip capSize beyond it.
                len = (float)Math.Sqrt((double)((ddx * ddx) + (ddy * ddy)));
                adx = (ddx / len);
                ady = (ddy / len);
                dx = (ady * capSize);
                dy = (adx * capSize);
                mdx = (sx - dx);
                mdy = (sy + dy);
                point1 = new PointF((sx + dx), (sy - dy));
                point2 = new PointF(mdx, mdy);
                point3 = new PointF((sx + dy), (sy + dx));
                pts = new PointF[]{point1, point3, point2};
                GetCanvas().DrawPolygon(brush, pts);
                return;

            case LineCap.Round:
                size = new SizeF(capSize, capSize);
                // The rectangle's top-left corner sits at the cap point, so the circle of diameter
                // capSize extends right and down from it rather than being centered on it.
                rect = new RectangleF(points[capIndex], size);
                GetCanvas().DrawEllipse(brush, rect);
                return;
        }
    }
    /// <summary>
    /// Returns a factor of at most 1 that shrinks the text to fit bounds.Width; textSize returns
    /// bounds.Size for empty text, otherwise the measured size.
    /// </summary>
    private float MeasureFitScale(string text, LanvoDex.Graphics.PdfFontBase font, System.Drawing.RectangleF bounds, out System.Drawing.SizeF textSize, LanvoDex.Graphics.PdfStringFormat format)
    {
        float k = 1.0f;

        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("戇", 6));
        if (font == null)
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));

        k = 1.0f;
        textSize = bounds.Size;

        if (text.Length <= 0)
            return k;

        if (format == null)
            format = new LanvoDex.Graphics.PdfStringFormat();

        // This changes the format object the caller passed in, not a copy.
        if (text.EndsWith(PdfNamedAction.DecryptString("我", 6)))
            format.MeasureTrailingSpaces = true;

        textSize = font.MeasureString(text, format);

        // Example: a bounds width of 100 and a measured width of 250 give k = 0.4. A width of
        // zero, or int.MaxValue and above, leaves k at 1.
        if ((bounds.Width > 0) && (bounds.Width < 2147483647) && (textSize.Width > bounds.Width) && (textSize.Width > 0))
        {
            k = (bounds.Width / textSize.Width);
        }

        return k;
    }
    /// <summary>
    /// Display and Pixel both map to Pixel; World and any other unit fall back to Point.
    /// </summary>
    private LanvoDex.Graphics.PdfGraphicsUnit ConvertGraphicsUnit(System.Drawing.GraphicsUnit unit)
    {
        switch (unit)
        {
            case System.Drawing.GraphicsUnit.Display:
                return LanvoDex.Graphics.PdfGraphicsUnit.Pixel;

            case System.Drawing.GraphicsUnit.Pixel:
                return LanvoDex.Graphics.PdfGraphicsUnit.Pixel;

            case System.Drawing.GraphicsUnit.Point:
                return LanvoDex.Graphics.PdfGraphicsUnit.Point;

            case System.Drawing.GraphicsUnit.Inch:
                return LanvoDex.Graphics.PdfGraphicsUnit.Inch;

            case System.Drawing.GraphicsUnit.Millimeter:
                return LanvoDex.Graphics.PdfGraphicsUnit.Millimeter;

            case System.Drawing.GraphicsUnit.Document:
                return LanvoDex.Graphics.PdfGraphicsUnit.Document;
        }

        return LanvoDex.Graphics.PdfGraphicsUnit.Point;
    }
    private LanvoDex.Graphics.PdfPen ConvertPen(System.Drawing.Pen pen, out float alpha, bool flag)
    {
        LanvoDex.Graphics.PdfPen PreResult = null;
        float pf = 0.0f;

        try
        {
            // If the color cast throws ArgumentException, the pen is built from Color.Empty
            // instead.
            PreResult = new PdfPen((PdfRGBColor)pen.Color);
        }
        catch (ArgumentException)
        {
            PreResult = new PdfPen((PdfRGBColor)Color.Empty);
        }
        PreResult.DashStyle = this.ToPdfDashStyle(pen.DashStyle);

        // Dash offset and pattern are copied only for non-solid styles.
        if (PreResult.DashStyle != PdfDashStyle.Solid)
        {
            PreResult.DashOffset = pen.DashOffset;
            PreResult.DashPattern = pen.DashPattern;
        }

        PreResult.LineCap = this.ToPdfLineCap(pen.StartCap);
        PreResult.LineCap = this.ToPdfLineCap(pen.EndCap);
        PreResult.LineJoin = this.ToPdfLineJoin(pen.LineJoin);
        PreResult.MiterLimit = pen.MiterLimit;
        PreResult.Width = pen.Width;

        try
        {
            Color penColor = pen.Color;
            // Alpha is the color's A scaled to 0..1, for example A = 128 gives about 0.502.
            alpha = penColor.A / 255f;
        }
        catch (ArgumentException)
        {
            alpha = 0f;
        }

        if (pen.Brush != null)
        {
            PdfBrush gpb;
            PdfSolidBrush gpb2;
            gpb = this.ConvertBrush(pen.Brush, out pf);
            gpb2 = gpb as PdfSolidBrush;
            // The pen's brush and its alpha replace the color-based ones, except when the brush
            // converts to a fully transparent solid brush, in which case the pen color and its
            // alpha are kept.
            if ((gpb2 == null) || (gpb2.Color.A != 0))
            {
                PreResult.Brush = gpb;
                alpha = pf;
            }
        }

        return PreResult;
    }
    #endregion Methods
}
