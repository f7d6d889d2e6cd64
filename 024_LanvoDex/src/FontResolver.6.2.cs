/*
 * Turns System.Drawing brushes into PDF brushes, and reports the brush's opacity separately
 * through an out parameter for the caller to apply. ConvertBrush checks the runtime brush type and
 * sends each kind down its own path. Texture brushes become tiling brushes that can hold mirrored
 * copies of the image, and bitmaps get a transparency mask from ConvertBitmapToMask and
 * CreateIndexedMask. Hatch brushes go to ConvertHatchBrush, which draws an 8x8 pattern cell.
 * Gradient blends use ConvertColorsToRgb to convert their colour arrays.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class FontResolver : IDisposable
{
    /// <summary>
    /// Tries the brush as five concrete types and returns as soon as one matches. Alpha is the
    /// matched colour's A channel divided by 255, so A = 128 gives about 0.502. A brush of any
    /// other type ends in the ArgumentException at the bottom.
    /// </summary>
    private PdfBrush ConvertBrush(System.Drawing.Brush brush, out float alpha)
    {
        PdfBrush result = null;
        var solidBrush = brush as System.Drawing.SolidBrush;
        var textureBrush = brush as System.Drawing.TextureBrush;
        var linearBrush = brush as System.Drawing.Drawing2D.LinearGradientBrush;
        var hatchBrush = brush as System.Drawing.Drawing2D.HatchBrush;
        var pathBrush = brush as System.Drawing.Drawing2D.PathGradientBrush;
        // Default opacity. The texture branch never overwrites it, so texture brushes always
        // report 1.
        alpha = 1;
        if (null != solidBrush)
        {
            result = new PdfSolidBrush((PdfRGBColor)solidBrush.Color);
            var color = solidBrush.Color;
            alpha = color.A / 255f;
            return result;
        }
        if (null != textureBrush)
        {
            // The tile cell is one image in size, doubled along each mirrored axis so that one
            // cell holds the original and its mirrored copies. For example, a 40x30 image with
            // TileFlipXY gets an 80x60 cell.
            var image = textureBrush.Image;
            var pdfImage = PdfImage.FromImage(image);
            float width = image.Width;
            float height = image.Height;
            var wrapMode = textureBrush.WrapMode;
            PdfTilingBrush tilingBrush;
            if (wrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipX)
            {
                tilingBrush = new PdfTilingBrush(new System.Drawing.SizeF(width * 2, height));
            }
            else if (wrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipXY)
            {
                tilingBrush = new PdfTilingBrush(new System.Drawing.SizeF(width * 2, height * 2));
            }
            else if (wrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipY)
            {
                tilingBrush = new PdfTilingBrush(new System.Drawing.SizeF(width, height * 2));
            }
            else
            {
                tilingBrush = new PdfTilingBrush(new System.Drawing.SizeF(width, height));
                // Only Clamp reaches this extra call on the one-image cell. Tile and any unlisted
                // mode keep the plain cell.
                if (wrapMode == System.Drawing.Drawing2D.WrapMode.Clamp)
                {
                    tilingBrush.cli(10000, 10000);
                }
            }
            // A converted image that is not a PdfBitmap is drawn once at the origin whatever the
            // wrap mode, so its cell's doubled area gets no mirrored copies.
            var pdfBitmap = pdfImage as PdfBitmap;
            if (null == pdfBitmap)
            {
                tilingBrush.Graphics.DrawImage(pdfImage, System.Drawing.PointF.Empty, image.Size);
            }
            else
            {
                var bitmap = image as System.Drawing.Bitmap;
                // The mask is attached to pdfBitmap before any drawing, so the original copy drawn
                // below carries it. The mirrored copies are new images made from clones, and this
                // code gives them no mask. A null result leaves the bitmap unmasked.
                var mask = this.ConvertBitmapToMask(bitmap);
                if (null != mask)
                {
                    pdfBitmap.Mask = mask;
                }
                // TileFlipX puts the original at (0,0) and a horizontally mirrored clone at
                // (width,0), filling the 2w x h cell.
                if (wrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipX)
                {
                    var flipped = (System.Drawing.Bitmap)bitmap.Clone();
                    flipped.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                    var flippedImage = PdfImage.FromImage(flipped);
                    tilingBrush.Graphics.DrawImage(pdfBitmap, System.Drawing.PointF.Empty, image.Size);
                    tilingBrush.Graphics.DrawImage(flippedImage, new System.Drawing.PointF(image.Width, 0), image.Size);
                }
                else if (wrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipXY)
                {
                    var flipped = (System.Drawing.Bitmap)bitmap.Clone();
                    flipped.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                    var flippedImage = PdfImage.FromImage(flipped);
                    tilingBrush.Graphics.DrawImage(pdfBitmap, System.Drawing.PointF.Empty, image.Size);
                    tilingBrush.Graphics.DrawImage(flippedImage, new System.Drawing.PointF(image.Width, 0), image.Size);
                    // For TileFlipXY, Rotate180FlipX gives a vertical mirror, which is drawn
                    // bottom-left at (0,height).
                    flipped = (System.Drawing.Bitmap)bitmap.Clone();
                    flipped.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                    flippedImage = PdfImage.FromImage(flipped);
                    tilingBrush.Graphics.DrawImage(flippedImage, new System.Drawing.PointF(0, image.Height), image.Size);
                    // This clones the vertically mirrored bitmap rather than the original, so
                    // flipping it on X gives the image mirrored both ways, which is drawn
                    // bottom-right.
                    flipped = (System.Drawing.Bitmap)flipped.Clone();
                    flipped.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                    flippedImage = PdfImage.FromImage(flipped);
                    tilingBrush.Graphics.DrawImage(flippedImage, new System.Drawing.PointF(image.Width, image.Height), image.Size);
                }
                else if (wrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipY)
                {
                    // TileFlipY draws a vertically mirrored clone (Rotate180FlipX) below the
                    // original at (0,height), filling the w x 2h cell.
                    var flipped = (System.Drawing.Bitmap)bitmap.Clone();
                    flipped.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                    var flippedImage = PdfImage.FromImage(flipped);
                    tilingBrush.Graphics.DrawImage(pdfBitmap, System.Drawing.PointF.Empty, image.Size);
                    tilingBrush.Graphics.DrawImage(flippedImage, new System.Drawing.PointF(0, image.Height), image.Size);
                }
                else
                {
                    tilingBrush.Graphics.DrawImage(pdfBitmap, System.Drawing.PointF.Empty, image.Size);
                }
            }
            result = tilingBrush;
            return result;
        }
        if (null != linearBrush)
        {
            // Start and end colours come from LinearColors. They stay Color.Empty only if
            // LinearColors is null.
            var rectangle = linearBrush.Rectangle;
            var startColor = System.Drawing.Color.Empty;
            var endColor = System.Drawing.Color.Empty;
            var linearColors = linearBrush.LinearColors;
            System.Drawing.Drawing2D.ColorBlend interpolation = null;
            if (null != linearColors)
            {
                startColor = linearColors[0];
                endColor = linearColors[1];
            }
            // A pure black start colour (alpha is not checked) combined with TileFlipX swaps the
            // two endpoints. For example, {black, white} becomes start white and end black.
            if (0 == startColor.R && 0 == startColor.G && 0 == startColor.B
                && linearBrush.WrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipX)
            {
                startColor = linearColors[1];
                endColor = linearColors[0];
            }
            // When both endpoints are fully transparent, the multi-colour InterpolationColors are
            // used instead. Start and end both become the first blend colour, and the full blend
            // is attached further down.
            if (0 == startColor.A && 0 == endColor.A)
            {
                interpolation = linearBrush.InterpolationColors;
                startColor = interpolation.Colors[0];
                endColor = startColor;
            }
            // The gradient mode is always Horizontal. The source brush's Transform is passed to
            // abeb on a new TransformMatrix2, and that matrix is set on the gradient.
            var gradientBrush = new PdfLinearGradientBrush(rectangle, (PdfRGBColor)startColor, (PdfRGBColor)endColor, PdfLinearGradientMode.Horizontal);
            var matrix = new TransformMatrix2();
            matrix.abeb(linearBrush.Transform);
            gradientBrush.Matrix = matrix;
            // Interpolation colours and Blend exclude each other. Blend factors and positions are
            // copied only when no interpolation was picked above.
            if (null != interpolation)
            {
                var colors = interpolation.Colors;
                var colorBlend = new PdfColorBlend(colors.Length);
                colorBlend.Colors = ConvertColorsToRgb(colors);
                colorBlend.Positions = interpolation.Positions;
                gradientBrush.InterpolationColors = colorBlend;
            }
            else
            {
                var blend = linearBrush.Blend;
                if (null != blend)
                {
                    var pdfBlend = new PdfBlend();
                    pdfBlend.Factors = blend.Factors;
                    pdfBlend.Positions = blend.Positions;
                    gradientBrush.Blend = pdfBlend;
                }
            }
            // Tile and TileFlipX extend the gradient past both ends. Every other wrap mode leaves
            // Extend at the PdfLinearGradientBrush default.
            if (linearBrush.WrapMode == System.Drawing.Drawing2D.WrapMode.Tile
                || linearBrush.WrapMode == System.Drawing.Drawing2D.WrapMode.TileFlipX)
            {
                gradientBrush.Extend = PdfExtend.Both;
            }
            // Opacity follows the start colour after any swap or interpolation substitution above.
            alpha = startColor.A / 255f;
            result = gradientBrush;
            return result;
        }
        if (null != hatchBrush)
        {
            // The hatch converter sets alpha itself. Its fallback styles report 0.5.
            result = this.ConvertHatchBrush(hatchBrush, out alpha);
            return result;
        }
        if (null != pathBrush)
        {
            // A path gradient becomes solid black. Only its centre colour's alpha is kept; for
            // example, A = 255 gives 1.
            result = new PdfSolidBrush((PdfRGBColor)System.Drawing.Color.Black);
            var centerColor = pathBrush.CenterColor;
            alpha = centerColor.A / 255f;
            return result;
        }
        // The exception message joins PdfNamedAction.b's result with the brush's string form.
        throw new ArgumentException(PdfNamedAction.b("", 9) + brush, PdfNamedAction.b("", 9));
    }

    /// <summary>
    /// 32bpp ARGB and PARGB bitmaps always get a mask built through cgi. Indexed formats get one
    /// only if CreateIndexedMask finds palette transparency. All other pixel formats, such as
    /// 24bpp, return null, meaning no mask.
    /// </summary>
    private PdfMask ConvertBitmapToMask(System.Drawing.Bitmap bitmap)
    {
        PdfMask mask = null;
        var pixelFormat = bitmap.PixelFormat;
        switch (pixelFormat)
        {
            case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
            case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                mask = new PdfImageMask(new PdfBitmap(PdfBitmap.cgi(bitmap)));
                break;
            case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
            case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
            case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                var entries = bitmap.Palette.Entries;
                var flags = bitmap.Palette.Flags;
                mask = this.CreateIndexedMask(flags, bitmap, entries);
                break;
            default:
                break;
        }
        return mask;
    }

    /// <summary>
    /// Scans every palette entry. A mask is built only when paletteFlags equals exactly 1 and at
    /// least one entry has A &lt; 255. Flags with any other bits set, or an empty palette, return
    /// null.
    /// </summary>
    private PdfMask CreateIndexedMask(int paletteFlags, System.Drawing.Image image, System.Drawing.Color[] palette)
    {
        PdfMask mask = null;
        var hasAlpha = false;
        for (var index = 0; index < palette.Length; index++)
        {
            if (1 == paletteFlags && palette[index].A < 255)
            {
                hasAlpha = true;
            }
        }
        if (hasAlpha)
        {
            mask = new PdfImageMask(new PdfBitmap(PdfBitmap.cgk(image)));
        }
        return mask;
    }

    /// <summary>
    /// Draws one 8x8 cell of the hatch pattern into a tiling brush: the background first, then
    /// foreground strokes from the marker helpers. Dark styles widen the pen to 2, and dashed and
    /// dotted styles change its dash style. Styles without a drawing fall back to a solid
    /// foreground brush.
    /// </summary>
    private PdfBrush ConvertHatchBrush(System.Drawing.Drawing2D.HatchBrush hatchBrush, out float alpha)
    {
        var foreColor = hatchBrush.ForegroundColor;
        var backColor = hatchBrush.BackgroundColor;
        var size = new System.Drawing.SizeF(8, 8);
        var tilingBrush = new PdfTilingBrush(size);
        var canvas = tilingBrush.Graphics;
        var pen = new PdfPen((PdfRGBColor)foreColor, 1);
        // Opacity comes from the foreground colour. Only the fallback branch overwrites it.
        alpha = foreColor.A / 255f;

        // The background is painted only when it is set and not fully transparent. Otherwise the
        // cell shows just the strokes.
        if (!backColor.IsEmpty && 0 != backColor.A)
        {
            canvas.DrawRectangle(new PdfSolidBrush((PdfRGBColor)backColor), new System.Drawing.RectangleF(System.Drawing.PointF.Empty, size));
        }

        switch (hatchBrush.HatchStyle)
        {
            case System.Drawing.Drawing2D.HatchStyle.Horizontal:
                this.DrawHorizontalLinesMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal:
                this.DrawBackSlashMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal:
                this.DrawForwardSlashMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.Cross:
                this.DrawCrossMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DiagonalCross:
                this.DrawBackSlashMarker(canvas, pen, size);
                this.DrawForwardSlashMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal:
                this.DrawCrossHatchMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal:
                this.DrawTriangleMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal:
                // The Dark diagonal variants reuse the Light markers, only with a 2-unit pen.
                pen.Width = 2;
                this.DrawCrossHatchMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal:
                pen.Width = 2;
                this.DrawTriangleMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.LightVertical:
                this.DrawVerticalLinesMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.LightHorizontal:
                this.DrawHorizontalLinesMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DarkVertical:
                pen.Width = 2;
                this.DrawVerticalLinesMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DarkHorizontal:
                pen.Width = 2;
                this.DrawHorizontalLinesMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal:
                pen.DashStyle = PdfDashStyle.Dash;
                this.DrawCrossHatchMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal:
                pen.DashStyle = PdfDashStyle.Dash;
                this.DrawTriangleMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DashedHorizontal:
                pen.DashStyle = PdfDashStyle.Dash;
                this.DrawHorizontalLinesMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DashedVertical:
                pen.DashStyle = PdfDashStyle.Dash;
                this.DrawVerticalLinesMarker(canvas, pen, size);
                break;
            // These styles keep the tiling brush but draw no strokes, so the cell holds only the
            // background, if one was painted.
            case System.Drawing.Drawing2D.HatchStyle.LargeConfetti:
            case System.Drawing.Drawing2D.HatchStyle.Divot:
                break;
            case System.Drawing.Drawing2D.HatchStyle.DiagonalBrick:
                this.DrawBackSlashMarker(canvas, pen, size);
                this.DrawQuarterMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.HorizontalBrick:
                this.DrawSquareMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.Weave:
                this.DrawStarMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DottedGrid:
                pen.DashStyle = PdfDashStyle.Dot;
                this.DrawCrossMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.DottedDiamond:
                pen.DashStyle = PdfDashStyle.Dot;
                this.DrawBackSlashMarker(canvas, pen, size);
                this.DrawForwardSlashMarker(canvas, pen, size);
                break;
            case System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard:
                // Checkerboard drawing with 4 passed to DrawCheckerPattern.
                this.DrawCheckerPattern(canvas, pen, size, 4);
                break;
            case System.Drawing.Drawing2D.HatchStyle.Vertical:
            case System.Drawing.Drawing2D.HatchStyle.Percent05:
            case System.Drawing.Drawing2D.HatchStyle.Percent10:
            case System.Drawing.Drawing2D.HatchStyle.Percent20:
            case System.Drawing.Drawing2D.HatchStyle.Percent25:
            case System.Drawing.Drawing2D.HatchStyle.Percent30:
            case System.Drawing.Drawing2D.HatchStyle.Percent40:
            case System.Drawing.Drawing2D.HatchStyle.Percent50:
            case System.Drawing.Drawing2D.HatchStyle.Percent60:
            case System.Drawing.Drawing2D.HatchStyle.Percent70:
            case System.Drawing.Drawing2D.HatchStyle.Percent75:
            case System.Drawing.Drawing2D.HatchStyle.Percent80:
            case System.Drawing.Drawing2D.HatchStyle.Percent90:
            case System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal:
            case System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal:
            case System.Drawing.Drawing2D.HatchStyle.NarrowVertical:
            case System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal:
            case System.Drawing.Drawing2D.HatchStyle.SmallConfetti:
            case System.Drawing.Drawing2D.HatchStyle.ZigZag:
            case System.Drawing.Drawing2D.HatchStyle.Wave:
            case System.Drawing.Drawing2D.HatchStyle.Plaid:
            case System.Drawing.Drawing2D.HatchStyle.Shingle:
            case System.Drawing.Drawing2D.HatchStyle.Trellis:
            case System.Drawing.Drawing2D.HatchStyle.Sphere:
            case System.Drawing.Drawing2D.HatchStyle.SmallGrid:
            case System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard:
            case System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond:
            case System.Drawing.Drawing2D.HatchStyle.SolidDiamond:
            default:
                // Fallback: setting tilingBrush to null makes the check below return a solid
                // foreground brush. Alpha is fixed at 0.5 whatever the foreground colour's own
                // alpha.
                alpha = 0.5f;
                tilingBrush = null;
                break;
        }
        // Only the fallback branch sets tilingBrush to null, so every style with a case above
        // returns the pattern tile.
        if (null == tilingBrush)
        {
            return new PdfSolidBrush((PdfRGBColor)foreColor);
        }
        return tilingBrush;
    }

    /// <summary>
    /// Converts each colour with the PdfRGBColor cast, keeping length and order, so blend positions
    /// stay aligned with their colours. An empty input returns an empty array.
    /// </summary>
    internal static PdfRGBColor[] ConvertColorsToRgb(System.Drawing.Color[] colors)
    {
        var count = colors.Length;
        var result = new PdfRGBColor[count];
        for (var index = 0; index < count; index++)
        {
            var color = colors[index];
            result[index] = (PdfRGBColor)color;
        }
        return result;
    }
}
