/*
 * Turns System.Drawing fonts, pens, graphics units and line caps into their PDF counterparts and
 * draws caps and clips on the PDF canvas. CreateFont chooses between a plain system TrueType font,
 * a font taken from the private font collection and a font built from a cached file or stream, and
 * it toggles the shared embedding flag along the way. ConvertPen builds a PdfPen from a
 * System.Drawing pen, reports its opacity and may replace the colour with a converted brush.
 * MeasureTextScale gives the factor that shrinks text to fit its bounds. SetPendingFlag records a
 * clip change in clipChanged, and ProcessPending applies the clip only when that flag is set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.Graphics;
 
/// <summary>
/// this class used to draw lines and shapes with strokes.
/// </summary>
internal partial class BrushConverter : IDisposable
{
 
    /// <summary>
    /// Creates a PDF font for the specified font.
    /// </summary>
    private PdfFontBase CreateFont(string name, System.Drawing.Font font)
    {
        // Initializes local variables.
        //
        PrivateFontCollection fontcollection;
        FontCacheEntry fontdata;
        PdfFontBase result = null;
        float size = 0f;
        bool forceembedding = false;
        string lookupname;
        string fullname;
        string originalName;

        // Check the parameters.
        //
        if (name == null)
        {
            throw new ArgumentNullException("name");
        }

        if (font == null)
        {
            throw new ArgumentNullException("");
        }

        // Handle Pdf/A cases
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
        { 
            // PDF/A-1b conformance requires every font to be embedded, so the name check is
            // skipped.
            forceembedding = true;
        }   
        else
        {
            forceembedding = FontNameChecker.RequiresEmbedding(name);
        }

        // The size is read here, before the font may be replaced by a private font, and is reused
        // by both system-font constructors.
        size = font.Size;

        if (font.Name == "")
        {
            forceembedding = true;
        }

        // Initializes local variable result.
        //
        result = null;

        // Get font a name.
        //
        fullname = font.Name;

        // Look up the private font by its original name.
        //
        if (font.Name.ToLower().Equals("")
            || (!string.IsNullOrEmpty(font.OriginalFontName)
                && !font.Name.ToLower().Equals(font.OriginalFontName.ToLower())))
        {
            // The lookup key is the lowercased original name followed by the style suffix, for
            // example "myfont" plus whatever GetFontStyleName returns for Bold.
            originalName = font.OriginalFontName.ToLowerInvariant();
            lookupname = originalName + this.GetFontStyleName(font.Style);

            // The style-qualified key is tried first and the bare original name second, so fonts
            // registered without a style suffix are still found.
            if (this.GetPrivateFonts().Count > 0
                && this.GetPrivateFonts().ContainsKey(lookupname))
            {
                fontdata = this.GetPrivateFonts()[lookupname];
                fontcollection = fontdata.GetFontCollection();
                // The font is rebuilt from the first family of the private collection with the
                // same size and style, and all later steps use this new font.
                font = new System.Drawing.Font(fontcollection.Families[0],
                    font.Size, font.Style);

                // Set embedding flag.
                //
                this.SetFontEmbedded(true);
            }
            else if (this.GetPrivateFonts().Count > 0
                && this.GetPrivateFonts().ContainsKey(originalName))
            {
                fontdata = this.GetPrivateFonts()[originalName];
                fontcollection = fontdata.GetFontCollection();
                font = new System.Drawing.Font(fontcollection.Families[0],
                    font.Size, font.Style);

                // Set embedding flag.
                //
                this.SetFontEmbedded(true);
            }
        }

        // Is this font included, substituted or declared within a application?
        //
        bool includedFont = this.GetIncludedFonts().Count > 0
            && !string.IsNullOrEmpty(fullname.Trim())
            && this.GetIncludedFonts().Contains(fullname);

        // Fast path: when the original name is not an included font, substitution is off and
        // private fonts are disabled, a system TrueType font is returned at once. The check uses
        // fullname, the name before any private replacement.
        if (!includedFont
            && !this.UseFontSubstitution()
            && !this.IsPrivateFontEnabled())
        {
            try
            {
                // InternalFontName records the current font's name, which may be the private
                // family name after replacement.
                result = new PdfTrueTypeFont(font, size, forceembedding);
                result.InternalFontName = font.Name;
            }
            catch (Exception)
            {
                // If the sized constructor throws, the (bool, Font) constructor is used, and
                // InternalFontName is left unset.
                result = new PdfTrueTypeFont(true, font);
            }

            return result;
        }

        // Try ...
        //
        try
        {
            // The key is recomputed from the current font, so a private replacement made above is
            // looked up by its family name.
            lookupname = font.Name.ToLowerInvariant() + this.GetFontStyleName(font.Style);

            // Export the non-system true type font.
            //
            if (this.IsPrivateFontEnabled()
                && this.GetPrivateFonts().ContainsKey(lookupname))
            {
                fontdata = this.GetPrivateFonts()[lookupname];

                // Build a font object with a font file or a font stream.
                //
                if (!string.IsNullOrEmpty(fontdata.GetFontPath()))
                {
                    // A font file path takes precedence over a stream when the cache entry has
                    // both.
                    result = new PdfTrueTypeFont(fontdata.GetFontPath(),
                        font.Size, (PdfFontStyle)(font.Style));
                }
                else if (fontdata.GetFontStream() != null)
                {
                    // The cached stream is reused across calls, so it is rewound first; otherwise
                    // a second font built from it would start reading at the end.
                    fontdata.GetFontStream().Position = 0;
                    result = new PdfTrueTypeFont(fontdata.GetFontStream(),
                        font.Size, (PdfFontStyle)(font.Style));
                }

                // This clears the embedding flag that the private-font lookup above may have set.
                this.SetFontEmbedded(false);
            }
            else
            {
                // Included or substituted fonts that have no private entry go through the (bool,
                // Font) constructor.
                result = new PdfTrueTypeFont(true, font);
            }
        }
        catch (Exception)
        {
            // if the PdfTrueTypeFont call throws anything, fall back to the system font
            result = new PdfTrueTypeFont(font, size, forceembedding);
            // Any failure in the private-font path ends with the same system font the fast path
            // builds.
            result.InternalFontName = font.Name;
        }

        return result;
    }

    /// <summary>
    /// Draws a line cap at the end point of a line.
    /// </summary>
    private void DrawLineCap(LineCap cap, PointF[] points,
        int startIndex, int endIndex, float width, PdfBrush brush)
    {
        // Check the value of LineCap
        switch (cap)
        {
            // The round cap is an ellipse whose width-by-width bounding box has its top-left
            // corner at the end point. Cap values other than Round and Triangle draw nothing.
            case LineCap.Round:
                {
                    SizeF size = new SizeF(width, width);
                    RectangleF retangle = new RectangleF(points[endIndex], size);
                    this.GetCanvas().DrawEllipse(brush, retangle);
                    break;
                }
            case LineCap.Triangle:
                {

                    PointF endingPoint = points[endIndex];
                    PointF startingPoint = points[startIndex];

                    float x1 = endingPoint.X;
                    float y1 = endingPoint.Y;

                    float x = x1 - startingPoint.X;
                    float y = y1 - startingPoint.Y;
                    // d is the length of the last segment, and dividing by it gives the unit
                    // direction from the start point to the end point.
                    float d = (float)Math.Sqrt(x * x + y * y);

                    float vx = x / d;
                    float vy = y / d;

                    // Worked example: start (0,0), end (10,0), width 2 give vx=1, vy=0, so
                    // vOppy=2. The corners are v4=(10,2) and v3=(10,-2) across the end point, with
                    // the apex v2=(12,0) two units ahead.
                    float vOppx = vy * width;
                    float vOppy = vx * width;
                    float v4x = x1 - vOppx;
                    float v4y = y1 + vOppy;
                    float v3x = x1 + vOppx;
                    float v3y = y1 - vOppy;
                    float v2x = x1 + vOppy;
                    float v2y = y1 + vOppx;

                    PointF[] trianglePoints = {new PointF(v3x, v3y), new PointF(v2x, v2y),
                     new PointF(v4x, v4y)};

                    this.GetCanvas().DrawPolygon(brush, trianglePoints);
                    break;
                }
        }

    }

    /// <summary>
    /// Measures a text string and returns the scale that fits it into the bounds.
    /// </summary>
    private float MeasureTextScale(string text, PdfFontBase font, RectangleF bounds,
        out SizeF size, PdfStringFormat format)
    {
        // Check the parameters.
        //
        if (text == null)
        {
            throw new ArgumentNullException("value");
        }

        if (font == null)
        {
            throw new ArgumentNullException("");
        }

        // Initializes local variable.
        float result = 1f;
        // size defaults to the bounds, so the out value is set even when empty text returns a
        // scale of 1.
        size = bounds.Size;

        if (text.Length <= 0)
        {
            return result;
        }

        if (format == null)
        {
            format = new PdfStringFormat();
        }
        // The caller's format object is changed in place, so that trailing spaces count toward the
        // measured width.
        if (text.EndsWith(" "))
            format.MeasureTrailingSpaces = true;

        // Calculate size of text.
        size = font.MeasureString(text, format);

        // Calculate scale.
        if (bounds.Width > 0f
            && bounds.Width < 2.1474836E+09f
            && size.Width > bounds.Width
            && size.Width > 0f)
        {
            // The scale only ever shrinks text: bounds that are not positive or are near
            // int.MaxValue count as unbounded. Example: bounds 100 wide and text 250 wide give
            // 0.4.
            result = bounds.Width / size.Width;
        }

        return result;
    }

    /// <summary>
    /// Converts from the specified System.Drawing.GraphicsUnit to the Pdf.
    /// </summary>
    private PdfGraphicsUnit ConvertGraphicsUnit(System.Drawing.GraphicsUnit unit)
    {
        // Initializes variable.
        //
        PdfGraphicsUnit result = PdfGraphicsUnit.Point;

        // Check
        //
        switch (unit)
        {
            // Display maps to Pixel, the same as Pixel itself. World and any value not listed keep
            // the Point default.
            case System.Drawing.GraphicsUnit.Display:
                {
                    result = PdfGraphicsUnit.Pixel;
                    break;
                }

            case System.Drawing.GraphicsUnit.Document:
                {
                    result = PdfGraphicsUnit.Document;
                    break;
                }

            case System.Drawing.GraphicsUnit.Inch:
                {
                    result = PdfGraphicsUnit.Inch;
                    break;
                }

            case System.Drawing.GraphicsUnit.Millimeter:
                {
                    result = PdfGraphicsUnit.Millimeter;
                    break;
                }

            case System.Drawing.GraphicsUnit.Pixel:
                {
                    result = PdfGraphicsUnit.Pixel;
                    break;
                }
            case System.Drawing.GraphicsUnit.Point:
                {
                    result = PdfGraphicsUnit.Point;
                    break;
                }
        }

        // Return result.
        //
        return result;
    }

    /// <summary>
    /// Converts a Pen to the appropriate object.
    /// </summary>
    private PdfPen ConvertPen(System.Drawing.Pen pen, out float opacity, bool useOpacity)
    {
        // Initializes local variables.
        //
        PdfPen result;
        float brushOpacity;
        System.Drawing.Color color;
        PdfBrush pdfbrush;
        PdfSolidBrush solidBrush;

        try
        {
            // If reading or converting the pen colour throws ArgumentException, the pen falls back
            // to the empty colour.
            result = new PdfPen((PdfRGBColor)(pen.Color));
        }
        catch (ArgumentException)
        {

            result = new PdfPen((PdfRGBColor)(System.Drawing.Color.Empty));
        }
        result.DashStyle = ToDashStyle(pen.DashStyle);

        // Dash offset and pattern are copied only for non-solid styles.
        if (result.DashStyle != PdfDashStyle.Solid)
        {
            result.DashOffset = pen.DashOffset;
            result.DashPattern = pen.DashPattern;
        }

        result.LineCap = ToLineCap(pen.StartCap);
        result.LineCap = ToLineCap(pen.EndCap);
        result.LineJoin = ToLineJoin(pen.LineJoin);
        result.MiterLimit = pen.MiterLimit;
        result.Width = pen.Width;

        try
        {
            color = pen.Color;
            // Opacity is alpha over 255; for example, A=128 gives about 0.502. It becomes 0 if
            // reading the colour throws.
            opacity = color.A / 255f;
        }
        catch (ArgumentException)
        {
            opacity = 0f;
        }

        // Set brush.
        //
        if (pen.Brush != null)
        {
            pdfbrush = this.ToPdfBrush(pen.Brush, out brushOpacity);
            solidBrush = pdfbrush as PdfSolidBrush;

            // A converted brush replaces the pen colour and its opacity, unless it is a solid
            // brush with alpha 0; in that case the pen colour and opacity stay.
            if (solidBrush == null || solidBrush.Color.A != 0)
            {
                result.Brush = pdfbrush;
                opacity = brushOpacity;
            }
        }

        return result;
    }

    private void ResetState2()
    {
    }

    /// <summary>
    /// Marks the clip as changed.
    /// </summary>
    private void SetPendingFlag()
    {
        // The flag is only read by ProcessPending, which applies the clip while it is set.
        clipChanged = true;
    }

    /// <summary>
    /// Applies the clip when it has changed.
    /// </summary>
    private void ProcessPending()
    {
        if (clipChanged)
        {
            // graphicsDirty is cleared before ApplyClip whenever a clip change is pending.
            graphicsDirty = false;
            this.ApplyClip();
        }
    }
}
