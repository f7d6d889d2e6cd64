/*
 * Converts GDI+ brushes into PDF brushes for the adapter, reporting each brush's alpha separately
 * through an out opacity value. ConvertBrush picks a branch by the brush's runtime type: solid,
 * texture, linear gradient, hatch or path gradient. Textures become tiling brushes whose tile
 * mirrors the image according to the wrap mode, with an optional mask from ConvertBitmapToMask and
 * CreateMaskFromPalette. Hatches are redrawn by ConvertHatchBrush onto an 8x8 tile with
 * shape-drawing helpers, and unmapped styles fall back to a solid brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : IDisposable
{
    /// <summary>
    /// Returns the PDF brush and sets opacity to a 0..1 value. The caller must apply opacity
    /// itself, since the PDF colours built here carry only RGB. Any brush type not handled below
    /// raises ArgumentException.
    /// </summary>
    private PdfBrush ConvertBrush(Brush brush, out float opacity)
    {
        Image image = null;
        PdfImage pdfImage = null;
        float width;
        float height;
        PdfTilingBrush pdfTilingBrush;
        Bitmap bitmap;
        PdfBitmap pdfBitmap;
        PdfMask pdfMask;
        PdfLinearGradientBrush pdfLinearGradientBrush;
        RectangleF rectangle;
        Color startColor;
        Color endColor;
        Color[] linearColors;
        ColorBlend interpolationColors;
        Blend blend;
        // Only one of these casts can succeed, and the if/else chain below tests them in this
        // fixed order.
        SolidBrush solidBrush = brush as SolidBrush;
        TextureBrush textureBrush = brush as TextureBrush;
        LinearGradientBrush linearGradientBrush = brush as LinearGradientBrush;
        HatchBrush hatchBrush = brush as HatchBrush;
        PathGradientBrush pathGradientBrush = brush as PathGradientBrush;
        PdfBrush result = null;
        // Opacity defaults to fully opaque; the texture branch keeps this value.
        opacity = 1f;
        if (solidBrush != null)
        {
            result = new PdfSolidBrush((PdfRGBColor)solidBrush.Color);
            // Alpha is scaled to 0..1, so A = 51 gives 0.2 and A = 255 gives 1.
            opacity = ((float)solidBrush.Color.A / 255f);
        }
        else
        {
            if (textureBrush != null)
            {
                image = textureBrush.Image;
                // The tile size comes from the image's pixel width and height, and the tile is
                // enlarged along each axis that the wrap mode mirrors.
                pdfImage = PdfImage.FromImage(image);
                width = (float)image.Width;
                height = (float)image.Height;
                if (textureBrush.WrapMode == WrapMode.TileFlipX)
                {
                    // The tile is two images wide: a 32x16 image gives a 64x16 tile holding the
                    // image and its mirror side by side.
                    pdfTilingBrush = new PdfTilingBrush(new SizeF(width * 2f, height));
                }
                else if (textureBrush.WrapMode == WrapMode.TileFlipXY)
                {
                    // The tile is a 2x2 block of images, so a 32x16 image gives a 64x32 tile.
                    pdfTilingBrush = new PdfTilingBrush(new SizeF(width * 2f, height * 2f));
                }
                else if (textureBrush.WrapMode == WrapMode.TileFlipY)
                {
                    pdfTilingBrush = new PdfTilingBrush(new SizeF(width, height * 2f));
                }
                else if (textureBrush.WrapMode == WrapMode.Clamp)
                {
                    // Clamp keeps a single-image tile, and athc is then called with 10000 for both
                    // axes.
                    pdfTilingBrush = new PdfTilingBrush(new SizeF(width, height));
                    pdfTilingBrush.athc(10000f, 10000f);
                }
                else
                {
                    pdfTilingBrush = new PdfTilingBrush(new SizeF(width, height));
                }
                // Only raster images can be masked and mirrored; any other image kind is drawn
                // once at the origin whatever the wrap mode.
                pdfBitmap = (pdfImage as PdfBitmap);
                if (pdfBitmap == null)
                {
                    pdfTilingBrush.Graphics.DrawImage(pdfImage, PointF.Empty, image.Size);
                }
                else
                {
                    bitmap = (image as Bitmap);
                    // ConvertBitmapToMask returns null for pixel formats without usable
                    // transparency, and in that case the bitmap keeps no mask.
                    pdfMask = ConvertBitmapToMask(bitmap);
                    if (pdfMask != null)
                    {
                        pdfBitmap.Mask = pdfMask;
                    }
                    if (textureBrush.WrapMode == WrapMode.TileFlipX)
                    {
                        // The source bitmap is cloned so that the flip does not change the brush's
                        // own image.
                        Bitmap flipped = (Bitmap)bitmap.Clone();
                        flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        PdfImage pdfImage2 = PdfImage.FromImage(flipped);
                        // The original goes in the left half and the mirrored copy is offset by
                        // one image width to fill the right half.
                        pdfTilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                        pdfTilingBrush.Graphics.DrawImage(pdfImage2, new PointF((float)image.Width, 0f), image.Size);
                    }
                    else if (textureBrush.WrapMode == WrapMode.TileFlipXY)
                    {
                        Bitmap flipped = (Bitmap)bitmap.Clone();
                        flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        PdfImage pdfImage4 = PdfImage.FromImage(flipped);
                        pdfTilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                        pdfTilingBrush.Graphics.DrawImage(pdfImage4, new PointF((float)image.Width, 0f), image.Size);
                        flipped = (Bitmap)bitmap.Clone();
                        // Rotate180FlipX gives a vertical mirror, which fills the bottom-left
                        // quadrant.
                        flipped.RotateFlip(RotateFlipType.Rotate180FlipX);
                        PdfImage pdfImage5 = PdfImage.FromImage(flipped);
                        pdfTilingBrush.Graphics.DrawImage(pdfImage5, new PointF(0f, (float)image.Height), image.Size);
                        // Flipping the vertical mirror horizontally as well mirrors it on both
                        // axes, which fills the bottom-right quadrant.
                        flipped = (Bitmap)flipped.Clone();
                        flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        pdfImage5 = PdfImage.FromImage(flipped);
                        pdfTilingBrush.Graphics.DrawImage(pdfImage5, new PointF((float)image.Width, (float)image.Height), image.Size);
                    }
                    else if (textureBrush.WrapMode == WrapMode.TileFlipY)
                    {
                        Bitmap flipped = (Bitmap)bitmap.Clone();
                        flipped.RotateFlip(RotateFlipType.Rotate180FlipX);
                        PdfImage pdfImage3 = PdfImage.FromImage(flipped);
                        pdfTilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                        pdfTilingBrush.Graphics.DrawImage(pdfImage3, new PointF(0f, (float)image.Height), image.Size);
                    }
                    else
                    {
                        pdfTilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                    }
                }
                // The tiling brush is returned with opacity still at 1, because texture alpha
                // comes only from the mask.
                result = pdfTilingBrush;
            }
            else
            {
                if (linearGradientBrush != null)
                {
                    pdfLinearGradientBrush = null;
                    rectangle = linearGradientBrush.Rectangle;
                    startColor = Color.Empty;
                    endColor = Color.Empty;
                    // Only the first two LinearColors entries are used, as the gradient's start
                    // and end.
                    linearColors = linearGradientBrush.LinearColors;
                    interpolationColors = null;
                    if (linearColors != null)
                    {
                        startColor = linearColors[0];
                        endColor = linearColors[1];
                    }
                    // When the start colour is pure black (any alpha) and the wrap mode is
                    // TileFlipX, start and end are swapped.
                    if (startColor.R == 0 && startColor.G == 0 && startColor.B == 0
                        && linearGradientBrush.WrapMode == WrapMode.TileFlipX)
                    {
                        startColor = linearColors[1];
                        endColor = linearColors[0];
                    }
                    // Both endpoints fully transparent, as with Color.Empty when LinearColors is
                    // null, means the brush is read from its InterpolationColors. Both endpoints
                    // then take the first blend colour, and the colour blend attached below
                    // supplies the real stops.
                    if (startColor.A == 0 && endColor.A == 0)
                    {
                        interpolationColors = linearGradientBrush.InterpolationColors;
                        startColor = interpolationColors.Colors[0];
                        endColor = startColor;
                    }
                    // The gradient is always built in horizontal mode; direction and angle come
                    // from the brush transform copied into the matrix next.
                    pdfLinearGradientBrush = new PdfLinearGradientBrush(
                        rectangle, 
                        (PdfRGBColor)startColor,
                        (PdfRGBColor)endColor, 
                        PdfLinearGradientMode.Horizontal);
                    PageTransform pageTransform = new PageTransform();
                    pageTransform.zvg(linearGradientBrush.Transform);
                    pdfLinearGradientBrush.Matrix = pageTransform;
                    // A multi-colour blend takes precedence over a Blend. The positions are copied
                    // as given, so they must line up index by index with the converted colours.
                    if (interpolationColors != null)
                    {
                        Color[] colors = interpolationColors.Colors;
                        PdfColorBlend pdfColorBlend = new PdfColorBlend(colors.Length);
                        pdfColorBlend.Colors = ConvertColors(colors);
                        pdfColorBlend.Positions = interpolationColors.Positions;
                        pdfLinearGradientBrush.InterpolationColors = pdfColorBlend;
                    }
                    else
                    {
                        blend = linearGradientBrush.Blend;
                        // Blend factors and positions are copied only when the brush has a Blend,
                        // otherwise the PDF gradient stays a plain two-colour ramp.
                        if (blend != null)
                        {
                            PdfBlend pdfBlend = new PdfBlend();
                            pdfBlend.Factors = blend.Factors;
                            pdfBlend.Positions = blend.Positions;
                            pdfLinearGradientBrush.Blend = pdfBlend;
                        }
                    }
                    // Tile and TileFlipX extend the gradient past both ends of the rectangle;
                    // other wrap modes leave it unextended.
                    if (linearGradientBrush.WrapMode == WrapMode.Tile || linearGradientBrush.WrapMode == WrapMode.TileFlipX)
                    {
                        pdfLinearGradientBrush.Extend = PdfExtend.Both;
                    }
                    // Only the start colour's alpha sets opacity, so a ramp from A = 255 to A = 0
                    // is reported as fully opaque.
                    opacity = ((float)startColor.A / 255f);
                    result = pdfLinearGradientBrush;
                }
                else
                {
                    if (hatchBrush != null)
                    {
                        // Hatch brushes set their own opacity inside ConvertHatchBrush.
                        result = ConvertHatchBrush(hatchBrush, out opacity);
                    }
                    else
                    {
                        if (pathGradientBrush == null)
                        {
                            throw new ArgumentException("Brush " + brush, "Brush");
                        }
                        // A path gradient becomes solid black, and only the centre colour's alpha
                        // carries over as opacity.
                        result = new PdfSolidBrush((PdfRGBColor)Color.Black);
                        Color centerColor = pathGradientBrush.CenterColor;
                        opacity = ((float)centerColor.A / 255f);
                    }
                }
            }
        }
        return result;
    }
    
    /// <summary>
    /// Returns a mask only for 32-bit ARGB, premultiplied ARGB and indexed formats; any other
    /// format yields null, meaning no mask.
    /// </summary>
    private PdfMask ConvertBitmapToMask(Bitmap bitmap)
    {
        PdfMask result;
        PixelFormat pixelFormat = bitmap.PixelFormat;
        if (pixelFormat == PixelFormat.Format32bppArgb || pixelFormat == PixelFormat.Format32bppPArgb)
        {
            result = new PdfImageMask(new PdfBitmap(PdfBitmap.atac(bitmap)));
        }
        else if (pixelFormat == PixelFormat.Format1bppIndexed || pixelFormat == PixelFormat.Format4bppIndexed || pixelFormat == PixelFormat.Format8bppIndexed)
        {
            // Indexed bitmaps store transparency in their palette, so the palette is checked
            // before a mask is built.
            Color[] entries = bitmap.Palette.Entries;
            int flags = bitmap.Palette.Flags;
            result = CreateMaskFromPalette(flags, bitmap, entries);
        }
        else
        {
            result = null;
        }
        return result;
    }
    
    /// <summary>
    /// Builds a mask only when flags equals 1 and at least one palette entry has alpha below 255.
    /// An empty palette, or any other flags value, returns null.
    /// </summary>
    private PdfMask CreateMaskFromPalette(int flags, Image image, Color[] palette)
    {
        int alpha;
        PdfMask result;
        bool flag = false;
        int i = 0;
        int count = palette.Length;
        // The whole palette is scanned even after a transparent entry is found, and flags is
        // checked again on every pass.
        while (i < count)
        {
            if (flags == 1)
            {
                alpha = palette[i].A;
                if (alpha < 255)
                {
                    flag = true;
                }
            }
            i++;
        }
        if (flag)
        {
            // For example, a 256-entry palette with flags 1 and one entry at alpha 0 produces a
            // mask built from the whole image.
            result = new PdfImageMask(new PdfBitmap(PdfBitmap.atad(image)));
        }
        else
        {
            result = null;
        }
        return result;
    }
    
    /// <summary>
    /// Draws the hatch style onto an 8x8 tiling cell with a foreground pen. Styles without a case
    /// fall back to a solid foreground brush.
    /// </summary>
    private PdfBrush ConvertHatchBrush(HatchBrush hatchBrush, out float opacity)
    {
        Color foregroundColor = hatchBrush.ForegroundColor;
        Color backgroundColor = hatchBrush.BackgroundColor;
        SizeF size = new SizeF(8f, 8f);
        PdfTilingBrush pdfTilingBrush = new PdfTilingBrush(size);
        PdfCanvas graphics = pdfTilingBrush.Graphics;
        // The pen starts 1 unit wide and solid; the cases below change width or dash style only on
        // this local pen before drawing.
        PdfPen pdfPen = new PdfPen((PdfRGBColor)foregroundColor, 1f);
        // Opacity comes from the foreground colour, so A = 128 gives about 0.502; the background
        // alpha does not affect it.
        opacity = (float)foregroundColor.A / 255f;

        // The background is filled only when it is set and not fully transparent, so otherwise the
        // gaps between hatch lines stay see-through.
        if (!backgroundColor.IsEmpty && backgroundColor.A != 0)
        {
            graphics.DrawRectangle(new PdfSolidBrush((PdfRGBColor)backgroundColor), new RectangleF(PointF.Empty, size));
        }
        
        switch (hatchBrush.HatchStyle)
        {
            case HatchStyle.Horizontal:
                DrawHorizontalBars(graphics, pdfPen, size);
                break;
            case HatchStyle.ForwardDiagonal:
                DrawDiagonalMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.BackwardDiagonal:
                DrawXMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.Cross:
                DrawCrossMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.DiagonalCross:
                DrawDiagonalMarker(graphics, pdfPen, size);
                DrawXMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.LightDownwardDiagonal:
                DrawDiagonalStarMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.LightUpwardDiagonal:
                DrawTriangleOutlineMarker(graphics, pdfPen, size);
                break;
            // Dark variants use the same shape as their light counterpart with the pen width
            // doubled to 2.
            case HatchStyle.DarkDownwardDiagonal:
                pdfPen.Width = 2f;
                DrawDiagonalStarMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.DarkUpwardDiagonal:
                pdfPen.Width = 2f;
                DrawTriangleOutlineMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.LightVertical:
                DrawVerticalBars(graphics, pdfPen, size);
                break;
            case HatchStyle.LightHorizontal:
                DrawHorizontalBars(graphics, pdfPen, size);
                break;
            case HatchStyle.DarkVertical:
                pdfPen.Width = 2f;
                DrawVerticalBars(graphics, pdfPen, size);
                break;
            case HatchStyle.DarkHorizontal:
                pdfPen.Width = 2f;
                DrawHorizontalBars(graphics, pdfPen, size);
                break;
            // Dashed variants reuse the matching shape and change only the pen's dash style.
            case HatchStyle.DashedDownwardDiagonal:
                pdfPen.DashStyle = PdfDashStyle.Dash;
                DrawDiagonalStarMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.DashedUpwardDiagonal:
                pdfPen.DashStyle = PdfDashStyle.Dash;
                DrawTriangleOutlineMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.DashedHorizontal:
                pdfPen.DashStyle = PdfDashStyle.Dash;
                DrawHorizontalBars(graphics, pdfPen, size);
                break;
            case HatchStyle.DashedVertical:
                pdfPen.DashStyle = PdfDashStyle.Dash;
                DrawVerticalBars(graphics, pdfPen, size);
                break;
            // LargeConfetti draws no lines, so the tile holds only the background fill, if there
            // is one.
            case HatchStyle.LargeConfetti:
                break;
            case HatchStyle.DiagonalBrick:
                DrawDiagonalMarker(graphics, pdfPen, size);
                DrawSlashMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.HorizontalBrick:
                DrawGridFrame(graphics, pdfPen, size);
                break;
            case HatchStyle.Weave:
                DrawAsteriskMarker(graphics, pdfPen, size);
                break;
            // Divot also draws nothing beyond the optional background.
            case HatchStyle.Divot:
                break;
            case HatchStyle.DottedGrid:
                pdfPen.DashStyle = PdfDashStyle.Dot;
                DrawCrossMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.DottedDiamond:
                pdfPen.DashStyle = PdfDashStyle.Dot;
                DrawDiagonalMarker(graphics, pdfPen, size);
                DrawXMarker(graphics, pdfPen, size);
                break;
            case HatchStyle.LargeCheckerBoard:
                // The checkerboard is drawn by DrawCellPattern, which is passed 4 as its extra
                // argument.
                DrawCellPattern(graphics, pdfPen, size, 4);
                break;
            default:
                // Any other style sets opacity to 0.5 and clears the tile, which selects the solid
                // fallback below.
                opacity = 0.5f;
                pdfTilingBrush = null;
                break;
        }

        // The solid fallback is reached only through the default case; every named style returns
        // the tile, even when nothing was drawn on it.
        if (pdfTilingBrush == null)
        {
            return new PdfSolidBrush((PdfRGBColor)foregroundColor);
        }
        return pdfTilingBrush;
    }
}
