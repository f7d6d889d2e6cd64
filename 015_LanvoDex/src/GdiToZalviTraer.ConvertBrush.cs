/*
 * Converts a System.Drawing brush into the matching LanvoDex PDF brush, and passes the brush's
 * opacity back separately as an out value from 0 to 1. ConvertBrush chooses a branch by the
 * brush's concrete type. Texture brushes become tiling brushes, which may carry a mask built by
 * ConvertBitmapToMask and BuildIndexedMask from the image's alpha. Hatch brushes go to
 * ConvertHatchBrush, which draws the pattern into an 8 by 8 tile with drawing helpers kept
 * elsewhere in the class. Linear gradients carry over their colors, transform, blend and extend
 * setting, and path gradients fall back to a solid brush.
 */
using System;
using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class GdiToZalviTraer : IDisposable
{

    /// <summary>
    /// 获取PDF画刷
    /// </summary>
    private LanvoDex.Graphics.PdfBrush ConvertBrush(System.Drawing.Brush brush, out float alpha)
    {
        LanvoDex.Graphics.PdfBrush result = null;
        SolidBrush sb = brush as SolidBrush;
        TextureBrush tb = brush as TextureBrush;
        LinearGradientBrush lgb = brush as LinearGradientBrush;
        System.Drawing.Drawing2D.HatchBrush hb = brush as System.Drawing.Drawing2D.HatchBrush;
        PathGradientBrush pgb = brush as PathGradientBrush;
        // Default opacity, kept for any branch that does not set its own; the solid, gradient,
        // hatch and path branches each overwrite it.
        alpha=1;
        if (sb != null)
        {
            result = new LanvoDex.Graphics.PdfSolidBrush(sb.Color);
            // Alpha is scaled from the 0 to 255 channel, e.g. A = 128 gives 128 / 255 ≈ 0.502.
            alpha = (float)sb.Color.A / 255;
        }
        else if (tb != null)
        {
            System.Drawing.Image image = tb.Image;
            LanvoDex.Graphics.PdfImage pdfImage = LanvoDex.Graphics.PdfImage.FromImage(image);
             LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor();
            float width = image.Width;
            float height = image.Height;
            LanvoDex.Graphics.PdfTilingBrush tilingBrush;
            // The tile cell is doubled along each mirrored axis so it can hold the image and its
            // flipped copy; e.g. a 100 x 40 image with TileFlipX gets a 200 x 40 cell.
            if (tb.WrapMode == WrapMode.TileFlipX)
            {
                tilingBrush = new LanvoDex.Graphics.PdfTilingBrush(new SizeF(width * 2, height));
            }
            else if (tb.WrapMode == WrapMode.TileFlipXY)
            {
                tilingBrush = new LanvoDex.Graphics.PdfTilingBrush(new SizeF(width * 2, height * 2));
            }
            else if (tb.WrapMode == WrapMode.TileFlipY)
            {
                tilingBrush = new LanvoDex.Graphics.PdfTilingBrush(new SizeF(width , height*2));
            }
            else
            {
                tilingBrush = new LanvoDex.Graphics.PdfTilingBrush(new SizeF(width, height));
                // Only Clamp reaches this call with these values, on a single-image cell.
                if (tb.WrapMode == WrapMode.Clamp)
                    tilingBrush.cdz(10000f, 10000f);
            }
            // Only bitmap-backed images get a mask and mirrored copies; any other image kind is
            // drawn once at the origin in the else branch.
            LanvoDex.Graphics.PdfBitmap pdfBitmap = pdfImage as LanvoDex.Graphics.PdfBitmap;
            if (pdfBitmap != null)
            {
                Bitmap bitmap = image as Bitmap;
                // The mask is null when the pixel format or palette carries no transparency, and
                // then the bitmap is left unmasked.
                LanvoDex.Graphics.PdfMask pdfMask = ConvertBitmapToMask(bitmap);
                if (pdfMask != null)
                    pdfBitmap.Mask = pdfMask;
                if (tb.WrapMode == WrapMode.TileFlipX)
                {
                    // The clone is flipped so the source bitmap stays unchanged; the mirrored copy
                    // sits to the right of the original, filling the doubled width.
                    Bitmap flipped = (Bitmap)bitmap.Clone();
                    flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    LanvoDex.Graphics.PdfImage pdfImage2 = LanvoDex.Graphics.PdfImage.FromImage(flipped);
                    tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                    tilingBrush.Graphics.DrawImage(pdfImage2, new PointF(image.Width, 0), image.Size);
                }
                else if (tb.WrapMode == WrapMode.TileFlipXY)
                {
                    Bitmap flipped = (Bitmap)bitmap.Clone();
                    flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    LanvoDex.Graphics.PdfImage pdfImage2 = LanvoDex.Graphics.PdfImage.FromImage(flipped);
                    tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                    tilingBrush.Graphics.DrawImage(pdfImage2, new PointF(image.Width,0), image.Size);

                    flipped = (Bitmap)bitmap.Clone();
                    // Rotate180FlipX gives the same result as a vertical flip, so this copy fills
                    // the lower-left quarter.
                    flipped.RotateFlip(RotateFlipType.Rotate180FlipX);
                    pdfImage2 = LanvoDex.Graphics.PdfImage.FromImage(flipped);
                    tilingBrush.Graphics.DrawImage(pdfImage2, new PointF(0,image.Height), image.Size);

                    // Cloning the vertically flipped copy and flipping it across X gives a copy
                    // flipped on both axes for the lower-right quarter.
                    flipped = (Bitmap)flipped.Clone();
                    flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    pdfImage2 = LanvoDex.Graphics.PdfImage.FromImage(flipped);
                    tilingBrush.Graphics.DrawImage(pdfImage2,new PointF(image.Width,image.Height),image.Size);
                }
                else if (tb.WrapMode == WrapMode.TileFlipY)
                {
                    Bitmap flipped = (Bitmap)bitmap.Clone();
                    // As in the XY case, Rotate180FlipX flips vertically, so this copy is placed
                    // directly below the original.
                    flipped.RotateFlip(RotateFlipType.Rotate180FlipX);
                    LanvoDex.Graphics.PdfImage pdfImage2 = LanvoDex.Graphics.PdfImage.FromImage(flipped);
                    tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                    tilingBrush.Graphics.DrawImage(pdfImage2, new PointF(0, image.Height), image.Size);
                }
                else
                {
                    tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                }
            }
            else
            {
                tilingBrush.Graphics.DrawImage(pdfImage,PointF.Empty,image.Size);
            }
            result = tilingBrush;
        }
        else if (lgb != null)
        {
            RectangleF rect = lgb.Rectangle;
            Color sColor = Color.Empty;
            Color eColor = Color.Empty;
            Color[] colors = lgb.LinearColors;
            ColorBlend cb = null;
            if (colors != null)
            {
                sColor = colors[0];
                eColor = colors[1];
            }
            // When the first gradient color is black with no other color and the mode is
            // TileFlipX, the start and end colors are swapped before use.
            if (sColor.R == 0 && sColor.G == 0 && sColor.B == 0 && lgb.WrapMode == WrapMode.TileFlipX)
            {
                sColor = colors[1];
                eColor = colors[0];
            }
            // When both linear colors are fully transparent, the colors come from
            // InterpolationColors: its first color becomes both ends, and the full blend is
            // applied further down.
            if (sColor.A == 0 && eColor.A == 0)
            {
                cb = lgb.InterpolationColors;
                sColor = cb.Colors[0];
                eColor = sColor;
            }
            // The brush is always built horizontal; the GDI+ transform copied next decides the
            // gradient's final orientation.
            LanvoDex.Graphics.PdfLinearGradientBrush linearBrush1 = new LanvoDex.Graphics.PdfLinearGradientBrush(rect, sColor, eColor, LanvoDex.Graphics.PdfLinearGradientMode.Horizontal);
            Transform2 pdfMatrix = new Transform2();
            pdfMatrix.SetNativeMatrix(lgb.Transform);
            linearBrush1.Matrix = pdfMatrix;

            // A color blend from InterpolationColors takes the place of any Blend; the plain
            // factor Blend is copied only when no color blend was taken.
            if (cb != null)
            {
                Color[] bColors = cb.Colors;
                LanvoDex.Graphics.PdfColorBlend colorBlend = new LanvoDex.Graphics.PdfColorBlend(bColors.Length);
                colorBlend.Colors = ToRgbColors(bColors);
                colorBlend.Positions = cb.Positions;
                linearBrush1.InterpolationColors = colorBlend;
            }
            else
            {
                Blend blend = lgb.Blend;
                if (blend != null)
                {
                    LanvoDex.Graphics.PdfBlend pdfBlend = new LanvoDex.Graphics.PdfBlend();
                    pdfBlend.Factors = blend.Factors;
                    pdfBlend.Positions = blend.Positions;
                    linearBrush1.Blend = pdfBlend;
                }
            }
            // Tile and TileFlipX extend the gradient at both ends; the other wrap modes keep the
            // brush's default extend.
            if (lgb.WrapMode == WrapMode.Tile || lgb.WrapMode == WrapMode.TileFlipX)
                linearBrush1.Extend = LanvoDex.Graphics.PdfExtend.Both;

            // Opacity comes from the start color only, so in the interpolation case it is the
            // alpha of the first blend color.
            alpha = (float)sColor.A / 255;
            result = linearBrush1;
        }
        else if (hb != null)
        {
            result = ConvertHatchBrush(hb, out alpha);
        }
        else if (pgb != null)
        {
            // Path gradients become solid black; only the center color's alpha carries over, as
            // the opacity.
            result = new LanvoDex.Graphics.PdfSolidBrush(Color.Black);
            alpha = (float)pgb.CenterColor.A / 255;
        }
        else
            throw new ArgumentException("-" + brush);
        return result;
    }
    /// <summary>
    /// 将位图转成蒙板
    /// </summary>
    private LanvoDex.Graphics.PdfMask ConvertBitmapToMask(System.Drawing.Bitmap bitmap)
    {
        LanvoDex.Graphics.PdfMask result = null;
        PixelFormat pFormat = bitmap.PixelFormat;
        // Indexed formats depend on their palette to decide on a mask, 32-bit ARGB and PARGB use
        // their alpha channel, and every other format yields no mask.
        switch (pFormat)
        {
            case PixelFormat.Format8bppIndexed:
            case PixelFormat.Format4bppIndexed:
            case PixelFormat.Format1bppIndexed:
                Color[] palette = bitmap.Palette.Entries;
                // The palette flags go along so BuildIndexedMask can decide whether the palette's
                // alpha values count.
                int flags = bitmap.Palette.Flags;
                result = BuildIndexedMask(flags, bitmap, palette);
                break;
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
                result = new LanvoDex.Graphics.PdfImageMask(new LanvoDex.Graphics.PdfBitmap(LanvoDex.Graphics.PdfBitmap.ExtractAlphaChannel(bitmap)));
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// Returns a mask built from the image's per-pixel alpha when the palette reports transparency,
    /// otherwise null.
    /// </summary>
    private LanvoDex.Graphics.PdfMask BuildIndexedMask(int flags, Image image, Color[] palette)
    {
        LanvoDex.Graphics.PdfMask mask = null;
        bool transparent = false;
        int index = 0;
        int colorcount = palette.Length;
        // The scan stops at the first palette entry with alpha below 255, or after all entries;
        // when flags is not 1, no entry is tested and the result is null.
        while (!transparent)
        {
            if (index < colorcount)
            {
                if (flags == 1)
                {
                    int alpha = palette[index].A;
                    if (alpha < 255)
                        transparent = true;
                }
            }
            else
                break;
            index++;
        }
        if (transparent)
            mask = new LanvoDex.Graphics.PdfImageMask(new LanvoDex.Graphics.PdfBitmap(LanvoDex.Graphics.PdfBitmap.CopyAlphaPerPixel(image)));
        
        return mask;
    }
    /// <summary>
    /// Renders the hatch pattern into an 8 by 8 tiling brush with a 1-unit foreground pen; the
    /// opacity comes from the foreground color.
    /// </summary>
    private LanvoDex.Graphics.PdfBrush ConvertHatchBrush(System.Drawing.Drawing2D.HatchBrush hb, out float alpha)
    {
        Color fColor = hb.ForegroundColor;
        Color bColor = hb.BackgroundColor;
        SizeF size = new SizeF(8, 8);
        LanvoDex.Graphics.PdfTilingBrush tilingBrush = new LanvoDex.Graphics.PdfTilingBrush(size);
        LanvoDex.Graphics.PdfCanvas g = tilingBrush.Graphics;
        LanvoDex.Graphics.PdfPen pen = new LanvoDex.Graphics.PdfPen(fColor, 1f);
        alpha = (float)fColor.A / 255;
        // The background fills the whole tile first so the pattern lines are drawn on top; an
        // empty or fully transparent background leaves the tile unfilled.
        if (!bColor.IsEmpty && bColor.A != 0)
            g.DrawRectangle(new LanvoDex.Graphics.PdfSolidBrush(bColor), new RectangleF(PointF.Empty, size));
        switch (hb.HatchStyle)
        {
            case HatchStyle.Horizontal:
                DrawHorizontalLines(g, pen, size);
                break;
            case HatchStyle.ForwardDiagonal:
                DrawBackslash(g, pen, size);
                break;
            case HatchStyle.BackwardDiagonal:
                DrawSlash(g, pen, size);
                break;
            case HatchStyle.Cross:
                DrawCrosshair(g, pen, size);
                break;
            case HatchStyle.DiagonalCross:
                DrawBackslash(g, pen, size);
                DrawSlash(g, pen, size);
                break;
            case HatchStyle.LightDownwardDiagonal:
                DrawDiagonalHatch(g, pen, size);
                break;
            case HatchStyle.LightUpwardDiagonal:
                DrawDiamondCross(g, pen, size);
                break;
            case HatchStyle.DarkDownwardDiagonal:
                // Dark variants reuse the light pattern's drawing with the pen widened to 2.
                pen.Width = 2;
                DrawDiagonalHatch(g, pen, size);
                break;
            case HatchStyle.DarkUpwardDiagonal:
                pen.Width = 2;
                DrawDiamondCross(g, pen, size);
                break;
            case HatchStyle.LightVertical:
                DrawVerticalLines(g, pen, size);
                break;
            case HatchStyle.LightHorizontal:
                DrawHorizontalLines(g, pen, size);
                break;
            case HatchStyle.DarkVertical:
                pen.Width = 2;
                DrawVerticalLines(g, pen, size);
                break;
            case HatchStyle.DarkHorizontal:
                pen.Width = 2;
                DrawHorizontalLines(g, pen, size);
                break;
            case HatchStyle.DashedDownwardDiagonal:
                // Dashed variants reuse the plain pattern's drawing with the pen set to dashes;
                // dotted variants below do the same with dots.
                pen.DashStyle = LanvoDex.Graphics.PdfDashStyle.Dash;
                DrawDiagonalHatch(g, pen, size);
                break;
            case HatchStyle.DashedUpwardDiagonal:
                pen.DashStyle = LanvoDex.Graphics.PdfDashStyle.Dash;
                DrawDiamondCross(g, pen, size);
                break;
            case HatchStyle.DashedHorizontal:
                pen.DashStyle = LanvoDex.Graphics.PdfDashStyle.Dash;
                DrawHorizontalLines(g, pen, size);
                break;
            case HatchStyle.DashedVertical:
                pen.DashStyle = LanvoDex.Graphics.PdfDashStyle.Dash;
                DrawVerticalLines(g, pen, size);
                break;
            case HatchStyle.LargeConfetti:
            // These styles draw no lines, so the tile holds only the background fill, if any.
            case HatchStyle.Divot:
                break;
            case HatchStyle.DiagonalBrick:
                DrawBackslash(g, pen, size);
                DrawCenterLine(g, pen, size);
                break;
            case HatchStyle.HorizontalBrick:
                DrawQuadrantLines(g, pen, size);
                break;
            case HatchStyle.Weave:
                DrawSketchPattern(g, pen, size);
                break;
            case HatchStyle.DottedGrid:
                pen.DashStyle = LanvoDex.Graphics.PdfDashStyle.Dot;
                DrawCrosshair(g, pen, size);
                break;
            case HatchStyle.DottedDiamond:
                pen.DashStyle = LanvoDex.Graphics.PdfDashStyle.Dot;
                DrawBackslash(g, pen, size);
                DrawSlash(g, pen, size);
                break;
            case HatchStyle.LargeCheckerBoard:
                DrawTiledCells(g, pen, size, 4);
                break;
            default:
                // Unlisted styles drop the tile, so the method returns a solid foreground brush
                // and reports opacity 0.5 in place of the foreground alpha.
                alpha = 0.5f;
                tilingBrush = null;
                break;
        }
        if (tilingBrush != null)
            return tilingBrush;
        return new LanvoDex.Graphics.PdfSolidBrush(fColor);
    }
}
