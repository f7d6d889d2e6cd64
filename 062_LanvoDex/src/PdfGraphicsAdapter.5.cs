/*
 * Converts GDI+ fonts, pens, brushes, line caps and units into their PDF equivalents and measures
 * how much a string must shrink to fit a width. CreateFont works in two phases that share a flag
 * set by IsTransparent(true) and read by IsTransparent(). The first phase may swap the font for a
 * family from ResourceMap. The second phase reads the flag, builds the PDF font from that
 * resource's file or stream, and then clears the flag. ToPdfPen calls ToPdfBrush, so a pen's brush
 * and its alpha can override the pen's own colour alpha.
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
    /// <summary>
    /// Returns a PdfTrueTypeFont built from a GDI+ font, or from a registered font resource when
    /// the font is pending, cached or flagged. Size is captured before the font may be replaced, so
    /// the first-phase constructors and the catch block below use the original size.
    /// </summary>
    private PdfFontBase CreateFont(string text, Font font)
    {
        float size = 0f;
        PdfFontBase pdfFont;
        bool unicode = false;
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("͛ङ\uf36e", 14));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("͛ङ\uf36e", 14));
        }
        // PDF/A-1B conformance always forces Unicode encoding. Otherwise the text's own characters
        // decide.
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            unicode = true;
        }
        else
        {
            unicode = PdfString.RequiresUnicode(text);
        }
        size = font.Size;
        if (font.Name == PdfNamedAction.DecryptString("͛ङ\uf36e", 14))
        {
            unicode = true;
        }
        pdfFont = null;
        string fontName = font.Name;
        // Substitution is attempted when the name matches a fixed value, or when OriginalFontName
        // is set and differs from Name, ignoring case.
        bool useOriginalFont = font.Name.ToLower().Equals(PdfNamedAction.DecryptString("͛ङ\uf36e", 14))
            || (!string.IsNullOrEmpty(font.OriginalFontName) && !font.Name.ToLower().Equals(font.OriginalFontName.ToLower()));
        if (useOriginalFont)
        {
            string originalName = font.OriginalFontName.ToLowerInvariant();
            // The style-qualified key is tried before the bare lower-case name. For example, an
            // original name plus the style suffix is looked up first, and the name alone only if
            // that misses.
            string originalKey = originalName + GetFontStyleName(font.Style);
            if (ResourceMap().Count > 0 && ResourceMap().ContainsKey(originalKey))
            {
                FontResource2 resource = ResourceMap()[originalKey];
                PrivateFontCollection collection = resource.FontCollection;
                // Only the first family of the private collection is used. Setting the flag makes
                // the code below load the font from the resource rather than from the system.
                font = new Font(collection.Families[0], font.Size, font.Style);
                IsTransparent(true);
            }
            else if (ResourceMap().Count > 0 && ResourceMap().ContainsKey(originalName))
            {
                FontResource2 resource = ResourceMap()[originalName];
                PrivateFontCollection collection = resource.FontCollection;
                font = new Font(collection.Families[0], font.Size, font.Style);
                IsTransparent(true);
            }
        }
        bool pendingFont = PendingNames().Count > 0 && !string.IsNullOrEmpty(fontName.Trim()) && PendingNames().Contains(fontName);
        // The common path builds the font directly from the GDI+ font. If that constructor throws,
        // it falls back to the two-argument constructor.
        if (!pendingFont && !IsCached() && !IsTransparent())
        {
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
            string key = lowerName + GetFontStyleName(font.Style);
            // Without the flag, or without a resource under the current font's name and style, the
            // same fallback constructor is used.
            if (!IsTransparent() || !ResourceMap().ContainsKey(key))
            {
                pdfFont = new PdfTrueTypeFont(true, font);
                return pdfFont;
            }
            FontResource2 resource = ResourceMap()[key];
            if (!string.IsNullOrEmpty(resource.FileName))
            {
                pdfFont = new PdfTrueTypeFont(resource.FileName, font.Size, (PdfFontStyle)font.Style);
            }
            else if (resource.ContentStream != null)
            {
                // The stream is rewound because a previous read may have left its position at the
                // end. If the resource has neither a file name nor a stream, pdfFont stays null.
                resource.ContentStream.Position = 0L;
                pdfFont = new PdfTrueTypeFont(resource.ContentStream, font.Size, (PdfFontStyle)font.Style);
            }
            // The flag is cleared here, so the next call starts unflagged unless a substitution
            // sets it again.
            IsTransparent(false);
        }
        catch (Exception)
        {
            pdfFont = new PdfTrueTypeFont(font, size, unicode);
            pdfFont.InternalFontName = font.Name;
        }
        return pdfFont;
    }

    /// <summary>
    /// Runs only when the clip has changed. It resets state and marks the brush clean, writes an
    /// operator, saves the canvas state, and only then applies the clip.
    /// </summary>
    private void RefreshClipState()
    {
        if (!clipChanged)
        {
            return;
        }
        ResetState();
        brushDirty = false;
        Canvas().WriteOperator(PdfNamedAction.DecryptString("͛ङ\uf36e", 17));
        Canvas().Save();
        ApplyClip();
    }

    private void Invalidate()
    {
    }

    /// <summary>
    /// Draws a cap at points[toIndex], using the segment from points[fromIndex] for direction.
    /// Round caps draw a width-by-width ellipse whose top-left corner is the end point. Only
    /// Triangle continues past the switch, and every other cap draws nothing.
    /// </summary>
    private void DrawCapShape(LineCap cap, PointF[] points, int fromIndex, int toIndex, float width, PdfBrush brush)
    {
        switch (cap)
        {
            case LineCap.Triangle:
                break;
            default:
                return;
            case LineCap.Round:
                {
                    SizeF capSize = new SizeF(width, width);
                    RectangleF capBounds = new RectangleF(points[toIndex], capSize);
                    Canvas().DrawEllipse(brush, capBounds);
                    return;
                }
        }

        PointF end = points[toIndex];
        PointF start = points[fromIndex];
        float endX = end.X;
        float endY = end.Y;
        float dx = endX - start.X;
        float dy = endY - start.Y;
        float length = (float)Math.Sqrt(dx * dx + dy * dy);
        // These are unit-vector components along the segment. The offsets are that vector scaled
        // by width, and rotated by ninety degrees for the base corners.
        float unitX = dx / length;
        float unitY = dy / length;
        float offsetX = unitY * width;
        float offsetY = unitX * width;
        float leftX = endX - offsetX;
        float leftY = endY + offsetY;
        float rightX = endX + offsetX;
        float rightY = endY - offsetY;
        // Worked example: from (0,0) to (10,0) with width 2 gives the unit vector (1,0), so
        // offsetX is 0 and offsetY is 2. That yields left (10,2), right (10,-2) and tip (12,0), a
        // triangle pointing forward.
        float tipX = endX + offsetY;
        float tipY = endY + offsetX;
        PointF right = new PointF(rightX, rightY);
        PointF left = new PointF(leftX, leftY);
        PointF tip = new PointF(tipX, tipY);
        PointF[] triangle = new PointF[3] { right, tip, left };
        Canvas().DrawPolygon(brush, triangle);
    }

    /// <summary>
    /// Returns a horizontal scale factor of at most 1 that shrinks text to fit bounds.Width, and
    /// outputs the measured size. Empty text returns 1 with size equal to bounds.Size.
    /// </summary>
    private float GetStringScale(string text, PdfFontBase font, RectangleF bounds, out SizeF size, PdfStringFormat format)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("͛ङ\uf36e", 7));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("͛ङ\uf36e", 7));
        }
        float result = 1f;
        size = bounds.Size;
        if (text.Length <= 0)
        {
            return result;
        }
        if (format == null)
        {
            format = new PdfStringFormat();
        }
        // When the text ends with a particular suffix, trailing spaces are counted in the
        // measurement. This mutates the supplied format object.
        if (text.EndsWith(PdfNamedAction.DecryptString("͛ङ\uf36e", 7)))
        {
            format.MeasureTrailingSpaces = true;
        }
        size = font.MeasureString(text, format);
        // Widths that are zero or negative, or at or above about int.MaxValue, mean there is no
        // limit. For example, a bound of 100 with a measured width of 250 gives 0.4, while text
        // that fits keeps 1.
        if (bounds.Width > 0f && bounds.Width < 2.1474836E+09f && size.Width > bounds.Width && size.Width > 0f)
        {
            result = bounds.Width / size.Width;
        }
        return result;
    }

    private PdfGraphicsUnit ToPdfGraphicsUnit(GraphicsUnit unit)
    {
        switch (unit)
        {
            // Display and Pixel both map to Pixel. World and any unlisted unit default to Point.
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

    /// <summary>
    /// Builds a PdfPen from a GDI+ pen and outputs its alpha from 0 to 1. If reading the colour
    /// throws ArgumentException, the pen uses Color.Empty and alpha becomes 0.
    /// </summary>
    private PdfPen ToPdfPen(Pen pen, out float alpha, bool outlineMode)
    {
        PdfPen pdfPen;
        try
        {
            pdfPen = new PdfPen(pen.Color);
        }
        catch (ArgumentException)
        {
            pdfPen = new PdfPen(Color.Empty);
        }
        pdfPen.DashStyle = ToPdfDashStyle(pen.DashStyle);
        // The dash offset and pattern are copied only for non-solid styles.
        if (pdfPen.DashStyle != PdfDashStyle.Solid)
        {
            pdfPen.DashOffset = pen.DashOffset;
            pdfPen.DashPattern = pen.DashPattern;
        }
        pdfPen.LineCap = ToPdfLineCap(pen.StartCap);
        pdfPen.LineCap = ToPdfLineCap(pen.EndCap);
        pdfPen.LineJoin = ToPdfLineJoin(pen.LineJoin);
        pdfPen.MiterLimit = pen.MiterLimit;
        pdfPen.Width = pen.Width;
        try
        {
            Color color = pen.Color;
            // For example, A = 128 gives about 0.502.
            alpha = (float)color.A / 255f;
        }
        catch (ArgumentException)
        {
            alpha = 0f;
        }
        if (pen.Brush == null)
        {
            return pdfPen;
        }
        float brushAlpha;
        PdfBrush brush = ToPdfBrush(pen.Brush, out brushAlpha);
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        // A converted brush replaces the pen colour, and its alpha replaces the pen's, unless it
        // is a solid brush with zero alpha.
        if (solidBrush == null || solidBrush.Color.Alpha != 0)
        {
            pdfPen.Brush = brush;
            alpha = brushAlpha;
        }
        return pdfPen;
    }

    /// <summary>
    /// Dispatches on the runtime brush type and sets alpha from the relevant colour, defaulting to
    /// 1. Any unsupported type throws ArgumentException.
    /// </summary>
    private PdfBrush ToPdfBrush(Brush brush, out float alpha)
    {
        PdfBrush result = null;
        SolidBrush solidBrush = brush as SolidBrush;
        TextureBrush textureBrush = brush as TextureBrush;
        LinearGradientBrush linearBrush = brush as LinearGradientBrush;
        HatchBrush hatchBrush = brush as HatchBrush;
        PathGradientBrush pathBrush = brush as PathGradientBrush;
        alpha = 1f;
        if (solidBrush != null)
        {
            result = new PdfSolidBrush(solidBrush.Color);
            Color color = solidBrush.Color;
            alpha = (float)color.A / 255f;
        }
        else if (textureBrush != null)
        {
            Image image = textureBrush.Image;
            PdfImage pdfImage = PdfImage.FromImage(image);
            PdfTilingBrush tilingBrush = new PdfTilingBrush(image.Size);
            // Bitmaps get a mask from ConvertBitmap when it returns one, and are then drawn into a
            // tile the size of the image.
            if (pdfImage is PdfBitmap)
            {
                Bitmap bitmap = image as Bitmap;
                PdfBitmap pdfBitmap = pdfImage as PdfBitmap;
                PdfMask mask = ConvertBitmap(bitmap);
                if (mask != null)
                {
                    pdfBitmap.Mask = mask;
                }
                tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
            }
            else
            {
                tilingBrush.Graphics.DrawImage(pdfImage, PointF.Empty, image.Size);
            }
            result = tilingBrush;
        }
        else if (linearBrush != null)
        {
            RectangleF rectangle = linearBrush.Rectangle;
            Color startColor = Color.Empty;
            Color endColor = Color.Empty;
            Color[] linearColors = linearBrush.LinearColors;
            ColorBlend interpolation = null;
            if (linearColors != null)
            {
                startColor = linearColors[0];
                endColor = linearColors[1];
            }
            // A start colour with zero RGB under TileFlipX swaps the two colours.
            if (startColor.R == 0 && startColor.G == 0 && startColor.B == 0 && linearBrush.WrapMode == WrapMode.TileFlipX)
            {
                startColor = linearColors[1];
                endColor = linearColors[0];
            }
            // When both ends are fully transparent, the gradient uses the interpolation colours
            // instead. Both ends are seeded with the first of those colours, and the full blend is
            // applied below.
            if (startColor.A == 0 && endColor.A == 0)
            {
                interpolation = linearBrush.InterpolationColors;
                startColor = interpolation.Colors[0];
                endColor = startColor;
            }
            // The mode is always Horizontal. The direction comes from copying the GDI+ brush
            // transform into the matrix.
            PdfLinearGradientBrush gradientBrush = new PdfLinearGradientBrush(rectangle, startColor, endColor, PdfLinearGradientMode.Horizontal);
            Transform2 transform = new Transform2();
            transform.Matrix = linearBrush.Transform;
            gradientBrush.Matrix = transform;
            if (interpolation != null)
            {
                Color[] colors = interpolation.Colors;
                PdfColorBlend colorBlend = new PdfColorBlend(colors.Length);
                colorBlend.Colors = ConvertPalette(colors);
                colorBlend.Positions = interpolation.Positions;
                gradientBrush.InterpolationColors = colorBlend;
            }
            else
            {
                Blend blend = linearBrush.Blend;
                if (blend != null)
                {
                    PdfBlend pdfBlend = new PdfBlend();
                    pdfBlend.Factors = blend.Factors;
                    pdfBlend.Positions = blend.Positions;
                    gradientBrush.Blend = pdfBlend;
                }
            }
            // Tile and TileFlipX both extend the gradient past both ends. Alpha comes from the
            // start colour alone.
            if (linearBrush.WrapMode == WrapMode.Tile || linearBrush.WrapMode == WrapMode.TileFlipX)
            {
                gradientBrush.Extend = PdfExtend.Both;
            }
            alpha = (float)startColor.A / 255f;
            result = gradientBrush;
        }
        else if (hatchBrush != null)
        {
            result = ConvertHatchBrush(hatchBrush, out alpha);
        }
        else if (pathBrush != null)
        {
            // A path gradient is reduced to solid black, keeping only the alpha of its centre
            // colour.
            result = new PdfSolidBrush(Color.Black);
            Color centerColor = pathBrush.CenterColor;
            alpha = (float)centerColor.A / 255f;
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("͛ङ\uf36e", 14) + brush, PdfNamedAction.DecryptString("͛ङ\uf36e", 14));
        }
        return result;
    }
}
