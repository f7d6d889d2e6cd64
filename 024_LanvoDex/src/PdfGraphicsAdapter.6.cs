/*
 * Converts a System.Drawing brush into a PDF brush and reports, through an out parameter, an alpha
 * value scaled from a source color's alpha byte. ConvertBrush dispatches on the concrete brush
 * type. Solid colors map directly. Texture brushes become tiling brushes whose tile holds the
 * image plus the mirrored copies its wrap mode needs. Linear gradients keep their rectangle,
 * transform, blend and extend. Path gradients fall back to solid black, and hatch brushes go
 * through ConvertHatchBrush, which paints an 8 by 8 tile or returns a solid foreground brush;
 * CreateMask and CreateIndexedMask attach transparency masks to bitmap textures.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class PdfGraphicsAdapter : IDisposable
{
    /// <summary>
    /// Each as-cast yields null unless the brush is that type, so at most one branch runs. A null
    /// brush, or any other Brush subclass, fails every cast and reaches the ArgumentException at
    /// the end.
    /// </summary>
    private PdfBrush ConvertBrush(Brush brush, out float alpha)
    {
        PdfBrush result = null;
        SolidBrush solidBrush = brush as SolidBrush;
        TextureBrush textureBrush = brush as TextureBrush;
        LinearGradientBrush linearBrush = brush as LinearGradientBrush;
        HatchBrush hatchBrush = brush as HatchBrush;
        PathGradientBrush pathBrush = brush as PathGradientBrush;
        // Texture brushes never overwrite this, so they always report full opacity.
        alpha = 1;
        if (solidBrush != null)
        {
            result = new PdfSolidBrush(solidBrush.Color);
            // The alpha byte is scaled to 0..1; for example A = 128 gives about 0.502.
            alpha = solidBrush.Color.A / 255f;
        }
        else if (textureBrush != null)
        {
            Image image = textureBrush.Image;
            PdfImage pdfImage = PdfImage.FromImage(image);
            float width = image.Width;
            float height = image.Height;

            // Flip modes double the tile along each mirrored axis so one cell holds the image and
            // its mirror. For example, a 100x50 image with TileFlipX gets a 200x50 tile, and
            // TileFlipXY gets 200x100.
            PdfTilingBrush tilingBrush;
            switch (textureBrush.WrapMode)
            {
                case WrapMode.TileFlipX:
                    tilingBrush = new PdfTilingBrush(new SizeF(width * 2, height));
                    break;
                case WrapMode.TileFlipXY:
                    tilingBrush = new PdfTilingBrush(new SizeF(width * 2, height * 2));
                    break;
                case WrapMode.TileFlipY:
                    tilingBrush = new PdfTilingBrush(new SizeF(width, height * 2));
                    break;
                case WrapMode.Clamp:
                    tilingBrush = new PdfTilingBrush(new SizeF(width, height));
                    // Clamp is the only mode that gets the extra axfa call; every other case
                    // differs only in tile size.
                    tilingBrush.axfa(10000f, 10000f);
                    break;
                // Tile and any other wrap mode use a single image-sized cell.
                default:
                    tilingBrush = new PdfTilingBrush(new SizeF(width, height));
                    break;
            }

            // Only PdfBitmap results get a mask and mirrored copies. Any other PdfImage kind is
            // drawn once at the origin, whatever the wrap mode.
            if (pdfImage is PdfBitmap)
            {
                Bitmap bitmap = image as Bitmap;
                PdfBitmap pdfBitmap = pdfImage as PdfBitmap;
                // The mask is attached before pdfBitmap is drawn into the tile; a null result
                // leaves the bitmap unmasked.
                PdfMask mask = this.CreateMask(bitmap);
                if (mask != null)
                    pdfBitmap.Mask = mask;

                Bitmap mirrorX;
                PdfImage mirrorXImage;
                Bitmap mirrorXY;
                PdfImage mirrorXYImage;
                Bitmap mirrorY;
                PdfImage mirrorYImage;

                switch (textureBrush.WrapMode)
                {
                    case WrapMode.TileFlipX:
                        // RotateFlip changes a bitmap in place, so the mirror is made on a clone,
                        // leaving bitmap untouched for the unflipped cell.
                        mirrorX = (Bitmap)bitmap.Clone();
                        mirrorX.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        mirrorXImage = PdfImage.FromImage(mirrorX);
                        tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                        // The mirror sits one image width to the right; for a 100x50 image it
                        // fills x 100..200 of the 200x50 tile.
                        tilingBrush.Graphics.DrawImage(mirrorXImage, new PointF(image.Width, 0), image.Size);
                        break;
                    case WrapMode.TileFlipXY:
                        mirrorXY = (Bitmap)bitmap.Clone();
                        mirrorXY.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        mirrorXYImage = PdfImage.FromImage(mirrorXY);
                        // The four quadrants are filled as original at the top left, horizontal
                        // mirror at the top right, vertical mirror at the bottom left and double
                        // mirror at the bottom right.
                        tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                        tilingBrush.Graphics.DrawImage(mirrorXYImage, new PointF(image.Width, 0), image.Size);

                        mirrorXY = (Bitmap)bitmap.Clone();
                        // Applied to a fresh unflipped clone, Rotate180FlipX amounts to a vertical
                        // flip, which gives the bottom-left cell.
                        mirrorXY.RotateFlip(RotateFlipType.Rotate180FlipX);
                        mirrorXYImage = PdfImage.FromImage(mirrorXY);
                        tilingBrush.Graphics.DrawImage(mirrorXYImage, new PointF(0, image.Height), image.Size);

                        // This clones the vertically flipped copy, not the original, so mirroring
                        // it horizontally yields the image flipped both ways for the cell at
                        // (width, height).
                        mirrorXY = (Bitmap)mirrorXY.Clone();
                        mirrorXY.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        mirrorXYImage = PdfImage.FromImage(mirrorXY);
                        tilingBrush.Graphics.DrawImage(mirrorXYImage, new PointF(image.Width, image.Height), image.Size);
                        break;
                    case WrapMode.TileFlipY:
                        mirrorY = (Bitmap)bitmap.Clone();
                        // Rotate180FlipX is again a vertical flip; the copy goes directly below
                        // the original at (0, height).
                        mirrorY.RotateFlip(RotateFlipType.Rotate180FlipX);
                        mirrorYImage = PdfImage.FromImage(mirrorY);
                        tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                        tilingBrush.Graphics.DrawImage(mirrorYImage, new PointF(0, image.Height), image.Size);
                        break;
                    default:
                        tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                        break;
                }
            }
            else
            {
                tilingBrush.Graphics.DrawImage(pdfImage, PointF.Empty, image.Size);
            }
            result = tilingBrush;
        }
        else if (linearBrush != null)
        {
            PdfLinearGradientBrush gradientBrush = null;
            RectangleF rect = linearBrush.Rectangle;
            Color startColor = Color.Empty, endColor = Color.Empty;
            Color[] linearColors = linearBrush.LinearColors;
            ColorBlend colorBlend = null;
            // LinearColors supplies the two end colors; if it is null, both stay Color.Empty.
            if (linearColors != null)
            {
                startColor = linearColors[0];
                endColor = linearColors[1];
            }
            // A start color whose RGB is pure black, at any alpha, combined with TileFlipX swaps
            // the two ends.
            if (startColor.R == 0 && startColor.G == 0 && startColor.B == 0
                && linearBrush.WrapMode == WrapMode.TileFlipX)
            {
                startColor = linearColors[1];
                endColor = linearColors[0];
            }
            // When both ends are fully transparent, the colors come from InterpolationColors
            // instead. Start and end both become its first color, and the non-null colorBlend then
            // selects the multi-stop path below.
            if (startColor.A == 0 && endColor.A == 0)
            {
                colorBlend = linearBrush.InterpolationColors;
                startColor = colorBlend.Colors[0];
                endColor = startColor;
            }
            // The mode is always Horizontal over the brush rectangle. The source transform is
            // passed through matrix.abyf and set as the gradient's Matrix.
            gradientBrush = new PdfLinearGradientBrush(rect, startColor, endColor, PdfLinearGradientMode.Horizontal);
            TransformMatrix matrix = new TransformMatrix();
            matrix.abyf(linearBrush.Transform);
            gradientBrush.Matrix = matrix;

            // Interpolation colors and Blend are exclusive: a color blend wins, and Blend factors
            // and positions are copied only otherwise and only when present.
            if (colorBlend != null)
            {
                Color[] blendColors = colorBlend.Colors;
                PdfColorBlend pdfColorBlend = new PdfColorBlend(blendColors.Length);
                // ToPdfRgbColors converts the stop colors, while the positions are passed
                // unchanged, so both arrays keep the same length as the source blend.
                pdfColorBlend.Colors = this.ToPdfRgbColors(blendColors);
                pdfColorBlend.Positions = colorBlend.Positions;
                gradientBrush.InterpolationColors = pdfColorBlend;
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
            // Only Tile and TileFlipX extend the gradient on both sides; other wrap modes leave
            // Extend at the PdfLinearGradientBrush default.
            if (linearBrush.WrapMode == WrapMode.Tile || linearBrush.WrapMode == WrapMode.TileFlipX)
                gradientBrush.Extend = PdfExtend.Both;
            // Opacity comes from the start color alone; in the color-blend case that is the first
            // blend color.
            alpha = startColor.A / 255f;
            result = gradientBrush;
        }
        else if (hatchBrush != null)
        {
            result = this.ConvertHatchBrush(hatchBrush, out alpha);
        }
        else if (pathBrush != null)
        {
            // The path gradient's colors and shape are dropped; only the center alpha survives.
            // For example, a center of A = 64 gives solid black at about 0.25.
            result = new PdfSolidBrush(Color.Black);
            Color centerColor = pathBrush.CenterColor;
            alpha = centerColor.A / 255f;
        }
        else
            throw new ArgumentException(PdfNamedAction.b("#ÉìÜÍ±•™¨›", 0x12) + brush, PdfNamedAction.b("#ÉìÜÍ±•™¨›", 0x12));

        return result;
    }

    /// <summary>
    /// Indexed formats pass their palette to CreateIndexedMask. 32bpp ARGB and PARGB bitmaps wrap
    /// PdfBitmap.axag(bitmap) in a PdfImageMask. Every other pixel format, such as 24bpp RGB,
    /// returns null, so no mask is applied.
    /// </summary>
    private PdfMask CreateMask(Bitmap bitmap)
    {
        PdfMask mask = null;
        PixelFormat format = bitmap.PixelFormat;
        switch (format)
        {
            case PixelFormat.Format1bppIndexed:
            case PixelFormat.Format4bppIndexed:
            case PixelFormat.Format8bppIndexed:
                Color[] entries = bitmap.Palette.Entries;
                int flags = bitmap.Palette.Flags;
                mask = this.CreateIndexedMask(flags, bitmap, entries);
                break;
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
                mask = new PdfImageMask(new PdfBitmap(PdfBitmap.axag(bitmap)));
                break;
        }
        return mask;
    }

    /// <summary>
    /// Builds a mask only when paletteFlags is 1, the GDI+ flag for a palette with alpha, and some
    /// entry has alpha below 255. The scan stops at the first such entry. An empty palette or any
    /// other flags value returns null.
    /// </summary>
    private PdfMask CreateIndexedMask(int paletteFlags, Image image, Color[] entries)
    {
        PdfMask mask = null;
        bool hasTransparency = false;
        for (int index = 0, count = entries.Length; index < count; index++)
        {
            if (paletteFlags != 1)
                continue;
            int entryAlpha = entries[index].A;
            if (entryAlpha < 255)
            {
                hasTransparency = true;
                break;
            }
        }
        if (hasTransparency)
            mask = new PdfImageMask(new PdfBitmap(PdfBitmap.axai(image)));
        return mask;
    }

    /// <summary>
    /// Draws the pattern into an 8x8 tiling brush using the foreground color as a pen. Most styles
    /// reuse a small set of drawing helpers, changing only pen width or dash style. Styles without
    /// a drawing fall back to a solid foreground brush.
    /// </summary>
    private PdfBrush ConvertHatchBrush(HatchBrush hatchBrush, out float alpha)
    {
        Color foreColor = hatchBrush.ForegroundColor;
        Color backColor = hatchBrush.BackgroundColor;

        // The tile size is fixed at 8x8 for every style, and the pen starts 1 unit wide.
        SizeF tileSize = new SizeF(8, 8);
        PdfTilingBrush tilingBrush = new PdfTilingBrush(tileSize);
        PdfCanvas canvas = tilingBrush.Graphics;
        PdfPen pen = new PdfPen(foreColor, 1f);
        // Only the foreground alpha is reported; the background's alpha is not reflected here.
        alpha = foreColor.A / 255f;

        // The background is filled only when it is set and not fully transparent; otherwise the
        // lines sit on an unpainted tile.
        if (!backColor.IsEmpty && backColor.A != 0)
            canvas.DrawRectangle(new PdfSolidBrush(backColor), new RectangleF(PointF.Empty, tileSize));

        switch (hatchBrush.HatchStyle)
        {
            case HatchStyle.Horizontal:
                DrawHorizontalLines(canvas, pen, tileSize);
                break;
            case HatchStyle.ForwardDiagonal:
                DrawDiagonalCross(canvas, pen, tileSize);
                break;
            case HatchStyle.BackwardDiagonal:
                DrawCornerCross(canvas, pen, tileSize);
                break;
            case HatchStyle.Cross:
                DrawPlusMarker(canvas, pen, tileSize);
                break;
            case HatchStyle.DiagonalCross:
                DrawDiagonalCross(canvas, pen, tileSize);
                DrawCornerCross(canvas, pen, tileSize);
                break;
            case HatchStyle.LightDownwardDiagonal:
                DrawDiagonalMarker(canvas, pen, tileSize);
                break;
            case HatchStyle.LightUpwardDiagonal:
                DrawChevronMarker(canvas, pen, tileSize);
                break;
            case HatchStyle.DarkDownwardDiagonal:
                // Each Dark variant sets the pen width to 2 and then calls the same helper as its
                // light counterpart.
                pen.Width = 2;
                DrawDiagonalMarker(canvas, pen, tileSize);
                break;
            case HatchStyle.DarkUpwardDiagonal:
                pen.Width = 2;
                DrawChevronMarker(canvas, pen, tileSize);
                break;
            case HatchStyle.LightVertical:
                DrawVerticalLines(canvas, pen, tileSize);
                break;
            case HatchStyle.LightHorizontal:
                DrawHorizontalLines(canvas, pen, tileSize);
                break;
            case HatchStyle.DarkVertical:
                pen.Width = 2;
                DrawVerticalLines(canvas, pen, tileSize);
                break;
            case HatchStyle.DarkHorizontal:
                pen.Width = 2;
                DrawHorizontalLines(canvas, pen, tileSize);
                break;
            case HatchStyle.DashedDownwardDiagonal:
                // Dashed variants set a dash style on the same pen and reuse the plain helpers;
                // DottedGrid and DottedDiamond below do the same with a dot style.
                pen.DashStyle = PdfDashStyle.Dash;
                DrawDiagonalMarker(canvas, pen, tileSize);
                break;
            case HatchStyle.DashedUpwardDiagonal:
                pen.DashStyle = PdfDashStyle.Dash;
                DrawChevronMarker(canvas, pen, tileSize);
                break;
            case HatchStyle.DashedHorizontal:
                pen.DashStyle = PdfDashStyle.Dash;
                DrawHorizontalLines(canvas, pen, tileSize);
                break;
            case HatchStyle.DashedVertical:
                pen.DashStyle = PdfDashStyle.Dash;
                DrawVerticalLines(canvas, pen, tileSize);
                break;
            // These two styles draw nothing, so the tile returned holds only the background fill,
            // if any.
            case HatchStyle.LargeConfetti:
            case HatchStyle.Divot:
                break;
            case HatchStyle.DiagonalBrick:
                DrawDiagonalCross(canvas, pen, tileSize);
                DrawCenterLine(canvas, pen, tileSize);
                break;
            case HatchStyle.HorizontalBrick:
                DrawFrame(canvas, pen, tileSize);
                break;
            case HatchStyle.Weave:
                DrawHatchMarker(canvas, pen, tileSize);
                break;
            case HatchStyle.DottedGrid:
                pen.DashStyle = PdfDashStyle.Dot;
                DrawPlusMarker(canvas, pen, tileSize);
                break;
            case HatchStyle.DottedDiamond:
                pen.DashStyle = PdfDashStyle.Dot;
                DrawDiagonalCross(canvas, pen, tileSize);
                DrawCornerCross(canvas, pen, tileSize);
                break;
            case HatchStyle.LargeCheckerBoard:
                DrawGrid(canvas, pen, tileSize, 4);
                break;
            case HatchStyle.Vertical:
            case HatchStyle.Percent05:
            case HatchStyle.Percent10:
            case HatchStyle.Percent20:
            case HatchStyle.Percent25:
            case HatchStyle.Percent30:
            case HatchStyle.Percent40:
            case HatchStyle.Percent50:
            case HatchStyle.Percent60:
            case HatchStyle.Percent70:
            case HatchStyle.Percent75:
            case HatchStyle.Percent80:
            case HatchStyle.Percent90:
            case HatchStyle.WideDownwardDiagonal:
            case HatchStyle.WideUpwardDiagonal:
            case HatchStyle.NarrowVertical:
            case HatchStyle.NarrowHorizontal:
            case HatchStyle.SmallConfetti:
            case HatchStyle.ZigZag:
            case HatchStyle.Wave:
            case HatchStyle.Plaid:
            case HatchStyle.Shingle:
            case HatchStyle.Trellis:
            case HatchStyle.Sphere:
            case HatchStyle.SmallGrid:
            case HatchStyle.SmallCheckerBoard:
            case HatchStyle.OutlinedDiamond:
            case HatchStyle.SolidDiamond:
            // Every listed style and any unknown value overrides alpha to 0.5 and discards the
            // tile. For example, Percent50 with a red foreground yields solid red at half opacity.
            default:
                alpha = 0.5f;
                tilingBrush = null;
                break;
        }

        // A tile that was kept is returned even when nothing was drawn on it; only the discarded
        // case falls through to the solid brush.
        if (tilingBrush != null)
            return tilingBrush;
        return new PdfSolidBrush(foreColor);
    }
}
