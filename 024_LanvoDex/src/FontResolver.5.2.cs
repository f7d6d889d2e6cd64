/*
 * Converts System.Drawing fonts, pens and units into their PDF counterparts, and helps with
 * drawing line caps and fitting text to a width. CreateFont chooses between a TrueType font built
 * from the GDI font and a custom font loaded from a file or stream in the font cache. The cache is
 * keyed by lower-case name, with or without a style suffix. ConvertPen copies pen settings and may
 * take over the brush that ConvertBrush produces. MarkDirty and FlushPending share the clipDirty
 * flag, so a clip path is applied only after it has been marked.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using System.Drawing.Text;

/// <summary>
/// This class represents a canvas - a simple 2D surface for drawing on.
/// The class is very similar to the System.Drawing.Graphics class.
/// </summary>
internal partial class FontResolver : IDisposable
{
    /// <summary>
    /// Returns a standard TrueType font unless custom fonts are requested. A custom font comes from
    /// the cache and is opened from its file or stream. If building either kind throws, the other
    /// constructor is used instead.
    /// </summary>
    private PdfFontBase CreateFont(string text, Font font)
    {
        float size = 0;
        PdfFontBase pdffont = null;
        bool isEmbed = false;

        if (text == null)
            throw new ArgumentNullException(null);
        if (font == null)
            throw new ArgumentNullException(null);

        // PDF/A-1b requires every font to be embedded; otherwise fonts are embedded only when the
        // text needs Unicode.
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
            isEmbed = true;
        else
            isEmbed = PdfString.IsUnicode(text);

        size = font.Size;
        if (font.Name == null)
            isEmbed = true;

        // Captured before the font may be replaced below, so the custom-name check further down
        // still uses the name passed in.
        string fontName = font.Name;

        // When the original name differs from the current name, ignoring case, a cached private
        // font is looked up. The lookup tries the original name plus the style suffix, then the
        // original name alone. A match rebuilds the font from that collection's first family,
        // keeping the size and style.
        if (font.Name.ToLower().Equals((null))
            || (!String.IsNullOrEmpty(font.OriginalFontName)
                && !font.Name.ToLower().Equals(font.OriginalFontName.ToLower())))
        {
            string originFontName = font.OriginalFontName.ToLowerInvariant();
            string lowOrgName = originFontName + GetFontStyleName(font.Style);
            if (GetFonts().Count > 0 && GetFonts().ContainsKey(lowOrgName))
            {
                CachedFont cachedFontInformation = GetFonts()[lowOrgName];
                PrivateFontCollection privateFont = cachedFontInformation.GetFontCollection();
                font = new Font(privateFont.Families[0], font.Size, font.Style);
                ExchangeFontName(true);
            }
            else if (GetFonts().Count > 0 && GetFonts().ContainsKey(originFontName))
            {
                CachedFont cachedFontInformation = GetFonts()[originFontName];
                PrivateFontCollection privateFont = cachedFontInformation.GetFontCollection();
                font = new Font(privateFont.Families[0], font.Size, font.Style);
                ExchangeFontName(true);
            }
        }

        bool useCustomFont = false;
        // The custom path is taken when this font's name is registered as a custom name, or when
        // custom fonts are enabled at all.
        if (GetCustomFontNames().Count > 0
            && !String.IsNullOrEmpty(fontName.Trim())
            && GetCustomFontNames().Contains(fontName))
        {
            useCustomFont = true;
        }
        else if (UseCustomFontsOnly() || UseCustomFonts())
        {
            useCustomFont = true;
        }

        // If the first constructor throws, the alternative (bool, Font) constructor is used
        // instead.
        if (!useCustomFont)
        {
            try
            {
                pdffont = new PdfTrueTypeFont(font, size, isEmbed);

                pdffont.InternalFontName = font.Name;
            }
            catch (Exception)
            {
                pdffont = new PdfTrueTypeFont(true, font);
            }
            return pdffont;
        }

        try
        {
            string lowerName = font.Name.ToLowerInvariant();
            string lowerNameWithStyle = lowerName + GetFontStyleName(font.Style);
            // The cached entry must match both the name and the style suffix. A file path is
            // preferred over a stream.
            if (UseCustomFonts() && GetFonts().ContainsKey(lowerNameWithStyle))
            {
                CachedFont fontInformation = GetFonts()[lowerNameWithStyle];
                if (!String.IsNullOrEmpty(fontInformation.GetFontFile()))
                {
                    pdffont = new PdfTrueTypeFont(fontInformation.GetFontFile(), font.Size, (PdfFontStyle)font.Style);
                }
                else if (fontInformation.GetFontStream() != null)
                {
                    // The cached stream may have been read before, so it is rewound before the
                    // font reads it.
                    fontInformation.GetFontStream().Position = 0;
                    pdffont = new PdfTrueTypeFont(fontInformation.GetFontStream(), font.Size, (PdfFontStyle)font.Style);
                }
                ExchangeFontName(false);
            }
            else
            {
                pdffont = new PdfTrueTypeFont(true, font);
            }
        }
        catch (Exception)
        {
            // Any failure on the custom path falls back to a standard font with the computed
            // embedding flag.
            pdffont = new PdfTrueTypeFont(font, size, isEmbed);
            pdffont.InternalFontName = font.Name;
        }
        return pdffont;
    }

    private void FlushPending()
    {
        // Applies the clip path only when MarkDirty has flagged a change since the clip was last
        // set up.
        if (clipDirty)
        {
            disposed = false;
            ApplyClipPath();
        }
    }

    private void Reset()
    {
    }

    private void MarkDirty()
    {
        clipDirty = true;
    }

    /// <summary>
    /// Draws a cap at points[p2], using points[p1] for the line direction. For a triangle, with u
    /// as the unit vector from p1 to p2, the tip is p2 + size·u. The two base corners are p2 plus
    /// and minus size times u's perpendicular. Example: p1 (0,0), p2 (10,0), size 2 give the
    /// corners (10,-2) and (10,2) and the tip (12,0).
    /// </summary>
    private void DrawLineCap(LineCap cap, PointF[] points, int p1, int p2, float size, PdfBrush brush)
    {
        switch (cap)
        {
            case LineCap.Triangle:
                PointF start = points[p2];
                PointF end = points[p1];

                float x = start.X;
                float y = start.Y;

                // calculate normalized vector of the rectangle's side
                float vectorX = x - end.X;
                float vectorY = y - end.Y;
                float vectorLength = (float)Math.Sqrt(vectorX * vectorX + vectorY * vectorY);

                float ux = vectorX / vectorLength;
                float uy = vectorY / vectorLength;

                // calculate coordinates for a square, which side contains the rectangle's side
                float lowerLeftX = ux * size;
                float lowerLeftY = uy * size;

                float upperLeftX = x - lowerLeftY;
                float upperLeftY = y + lowerLeftX;

                float lowerRightX = x + lowerLeftY;
                float lowerRightY = y - lowerLeftX;

                float upperRightX = x + lowerLeftX;
                float upperRightY = y + lowerLeftY;

                PointF lowerLeft = new PointF(lowerRightX, lowerRightY);
                PointF upperLeft = new PointF(upperLeftX, upperLeftY);
                PointF upperRight = new PointF(upperRightX, upperRightY);
                PointF[] newPoints = new PointF[]
				                    	{lowerLeft, upperRight, upperLeft};
                PdfGraphics gr = GetPageGraphics();
                // draw a triangle
                gr.DrawPolygon(brush, newPoints);
                break;
            // The ellipse's size-by-size bounding box has its top-left corner at p2, so the circle
            // is not centred on the endpoint.
            case LineCap.Round:
                SizeF sz = new SizeF(size, size);
                RectangleF rect = new RectangleF(points[p2], sz);
                GetPageGraphics().DrawEllipse(brush, rect);
                break;
            // Other cap styles draw nothing here.
            default:

                break;
        }
    }

    /// <summary>
    /// Measures the text and returns a factor of at most 1 that shrinks it to maximum.Width;
    /// measured receives the measured size. Example: a width of 100 and a measured width of 250
    /// give 0.4. Empty text returns 1 and measured equals maximum.Size.
    /// </summary>
    private float GetFitScale(string text, PdfFontBase font, RectangleF maximum, out SizeF measured, PdfStringFormat format)
    {
        float fontScalingFactor;
        if (text == null)
        {
            throw new ArgumentNullException(null);
        }
        else if (font == null)
        {
            throw new ArgumentNullException(null);
        }

        fontScalingFactor = 1;
        measured = maximum.Size;

        if (text.Length > 0)
        {
            if (format == null)
			{
				format = new PdfStringFormat();
			}
            if (text.EndsWith(null))
            {
                format.MeasureTrailingSpaces = true;
            }
			measured = font.MeasureString(text, format);
            // A width of zero or less, or one at int.MaxValue or above, counts as unbounded, and
            // the factor stays 1.
            if (maximum.Width > 0 && maximum.Width < int.MaxValue
                && measured.Width > maximum.Width && measured.Width > 0)
            {
                fontScalingFactor = maximum.Width / measured.Width;
            }
        }
        return fontScalingFactor;
    }

    private PdfGraphicsUnit ConvertUnit(GraphicsUnit graphicsUnit)
    {
        GraphicsUnit unit = graphicsUnit;
        // Display maps to Pixel; any unit not listed, such as World, falls back to Point.
        switch (unit)
        {
            case GraphicsUnit.Display:
                return PdfGraphicsUnit.Pixel;
            case GraphicsUnit.Document:
                return PdfGraphicsUnit.Document;
            case GraphicsUnit.Inch:
                return PdfGraphicsUnit.Inch;
            case GraphicsUnit.Millimeter:
                return PdfGraphicsUnit.Millimeter;
            case GraphicsUnit.Pixel:
                return PdfGraphicsUnit.Pixel;
            case GraphicsUnit.Point:
                return PdfGraphicsUnit.Point;

        }
        return PdfGraphicsUnit.Point;
    }

    /// <summary>
    /// Converts the pen.
    /// </summary>
    /// <param name="pen">The pen.</param>
    /// <param name="alpha">The alpha.</param>
    /// <param name="applyColor">if set to <c>true</c> [apply color].</param>
    /// <returns>returns the converted pen</returns>
    private PdfPen ConvertPen(Pen pen, out float alpha, bool applyColor)
    {
        float tmpAlpha;
        PdfBrush tmpBrush;
        PdfSolidBrush brush;
        PdfPen newPen;

        // If the colour cast throws ArgumentException, the pen falls back to an empty colour.
        try
        {
            newPen = new PdfPen((PdfRGBColor)pen.Color);
        }
		catch (ArgumentException)
        {
            newPen = new PdfPen((PdfRGBColor)Color.Empty);

        }
        newPen.DashStyle = ToDashStyle(pen.DashStyle);
        // Dash offset and pattern are copied only for non-solid styles.
        if (newPen.DashStyle != PdfDashStyle.Solid)
        {
            newPen.DashOffset = pen.DashOffset;
            newPen.DashPattern = pen.DashPattern;
        }
        newPen.LineCap = ToLineCap(pen.StartCap);
        newPen.LineCap = ToLineCap(pen.EndCap);
        newPen.LineJoin = ToLineJoin(pen.LineJoin);
        newPen.MiterLimit = pen.MiterLimit;
        newPen.Width = pen.Width;

        try
        {
            Color col = pen.Color;
            // Scales the 0–255 alpha byte to 0–1; for example, A = 128 gives about 0.502.
            alpha = (col.A / 255f);
        }
		catch (ArgumentException)
        {
            alpha = 0;
        }

        if (pen.Brush == null)
        {
            return newPen;
        }

        tmpBrush = ConvertBrush(pen.Brush, out tmpAlpha);
        brush = tmpBrush as PdfSolidBrush;

        // A fully transparent solid brush is ignored, so the pen keeps its own colour and alpha.
        if (brush != null)
        {
            PdfRGBColor col = brush.Color;
            if (col.A == 0)
            {
                return newPen;
            }
        }
        // Any other brush replaces the pen colour, and its alpha replaces the pen's.
        newPen.Brush = tmpBrush;
        alpha = tmpAlpha;
        return newPen;
    }
}
