/*
 * Converts a System.Drawing brush into a PDF brush, returning the brush's opacity separately
 * through an out parameter. ToPdfBrush dispatches on the runtime brush type. Solid brushes map
 * directly. Texture brushes become a tiling brush whose tile holds the image plus any mirrored
 * copies the wrap mode needs, with ToPdfMask and ToIndexedPdfMask attaching a transparency mask
 * for bitmaps. Linear gradients become a PDF linear gradient carrying the source transform, blend
 * and extend. Hatch brushes are redrawn by ToPdfHatchBrush on an 8x8 tile. Path gradients fall
 * back to solid black, and any other brush type throws.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class BrushConverter : IDisposable { 
 
        /// Creates pdf brush from generic one.
        /// Generic brush.
        /// Pdf brush alpha.
        /// Pdf brush.
        private PdfBrush ToPdfBrush(Brush brush, out float alpha)
        {
            Image image = null;
            PdfImage pdfImage = null;
            float width = 0;
            float height = 0;

            PdfBrush br = null;
            // Only one of these casts can succeed for a given brush, so the if/else chain below
            // picks exactly one conversion.
            SolidBrush solidBrush = brush as SolidBrush;
            TextureBrush textureBrush = brush as TextureBrush;
            LinearGradientBrush lgBrush = brush as LinearGradientBrush;
            HatchBrush hatchBrush = brush as HatchBrush;
            PathGradientBrush pgBrush = brush as PathGradientBrush;

            // Default opacity for the texture branch, which never reads transparency from the
            // brush itself and relies on the image mask instead.
            alpha = 1;

            if (solidBrush != null) {
                br = new PdfSolidBrush(solidBrush.Color);
                alpha = solidBrush.Color.A / 255f;
            } else if (textureBrush != null) {
                // Tile dimensions are the image's pixel width and height. Mirrored wrap modes
                // double the tile along the mirrored axis, so a 100x50 image with TileFlipXY gives
                // a 200x100 tile.
                image = textureBrush.Image;
                pdfImage = PdfImage.FromImage(image);
                width = image.Width;
                height = image.Height;
                PdfTilingBrush tilingBrush;

                if (textureBrush.WrapMode == WrapMode.TileFlipX) {
                    tilingBrush = new PdfTilingBrush(new SizeF(2 * width, height));
                } else if (textureBrush.WrapMode == WrapMode.TileFlipXY) {
                    tilingBrush = new PdfTilingBrush(new SizeF(2 * width, 2 * height));
                } else if (textureBrush.WrapMode == WrapMode.TileFlipY) {
                    tilingBrush = new PdfTilingBrush(new SizeF(width, 2 * height));
                } else if (textureBrush.WrapMode == WrapMode.Clamp) {
                    tilingBrush = new PdfTilingBrush(new SizeF(width, height));
                    tilingBrush.cmt(10000f, 10000f);
                } else {
                    tilingBrush = new PdfTilingBrush(new SizeF(width, height));
                }

                // Only bitmaps get a transparency mask and mirrored copies. Any other image kind
                // is drawn once at the tile origin whatever the wrap mode.
                if (pdfImage is PdfBitmap) {
                    Bitmap bitmap = image as Bitmap;
                    PdfBitmap pdfBitmap = pdfImage as PdfBitmap;
                    PdfMask mask = ToPdfMask(bitmap);

                    // ToPdfMask returns null for pixel formats it does not handle, or for palettes
                    // without transparency; the bitmap is then left without a mask.
                    if (mask != null) {
                        pdfBitmap.Mask = mask;
                    }

                    if (textureBrush.WrapMode == WrapMode.TileFlipX) {
                        // Mirroring is applied to a clone so the bitmap held by the caller's
                        // TextureBrush is not modified. The original goes on the left and its
                        // horizontal mirror on the right.
                        Bitmap refBitmap = (Bitmap)bitmap.Clone();
                        refBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        PdfImage refImage = PdfImage.FromImage(refBitmap);
                        tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                        tilingBrush.Graphics.DrawImage(refImage, new PointF(image.Width, 0), image.Size);
                    } else if (textureBrush.WrapMode == WrapMode.TileFlipXY) {
                        Bitmap refBitmap = (Bitmap)bitmap.Clone();
                        refBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        PdfImage refImage = PdfImage.FromImage(refBitmap);
                        tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                        tilingBrush.Graphics.DrawImage(refImage, new PointF(image.Width, 0), image.Size);

                        // Rotate180FlipX is a vertical flip, so the bottom-left quadrant is the
                        // upside-down copy. The next clone flips that result horizontally too, so
                        // the bottom-right quadrant is flipped both ways, completing the 2x2
                        // mirror pattern.
                        refBitmap = (Bitmap)bitmap.Clone();
                        refBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                        refImage = PdfImage.FromImage(refBitmap);
                        tilingBrush.Graphics.DrawImage(refImage, new PointF(0, image.Height), image.Size);

                        refBitmap = (Bitmap)refBitmap.Clone();
                        refBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                        refImage = PdfImage.FromImage(refBitmap);
                        tilingBrush.Graphics.DrawImage(refImage, new PointF(image.Width, image.Height), image.Size);
                    } else if (textureBrush.WrapMode == WrapMode.TileFlipY) {
                        Bitmap refBitmap = (Bitmap)bitmap.Clone();
                        // A vertical flip is placed directly below the original, filling the tile
                        // that was doubled in height.
                        refBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                        PdfImage refImage = PdfImage.FromImage(refBitmap);
                        tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                        tilingBrush.Graphics.DrawImage(refImage, new PointF(0, image.Height), image.Size);
                    } else {
                        tilingBrush.Graphics.DrawImage(pdfBitmap, PointF.Empty, image.Size);
                    }
                } else {
                    tilingBrush.Graphics.DrawImage(pdfImage, PointF.Empty, image.Size);
                }

                br = tilingBrush;
            } else if (lgBrush != null) {
                RectangleF rect = lgBrush.Rectangle;
                Color startColor = Color.Empty;
                Color endColor = Color.Empty;
                // LinearColors holds the start and end colour. If it is null, both stay
                // Color.Empty, which sends the code to the interpolation-colour path below.
                Color[] clrs = lgBrush.LinearColors;
                ColorBlend colorBlend = null;
                if (clrs != null) {
                    startColor = clrs[0];
                    endColor = clrs[1];
                }
                // With TileFlipX and a start colour whose RGB is pure black, the two colours are
                // swapped before use. This reads clrs without a null check, so it assumes
                // LinearColors was present.
                if (startColor.R == 0 && startColor.G == 0 && startColor.B == 0 && lgBrush.WrapMode == WrapMode.TileFlipX) {
                    startColor = clrs[1];
                    endColor = clrs[0];
                }
                // A multi-colour gradient is detected when both linear colours are empty or both
                // are fully transparent. In that case the interpolation colours are used, and the
                // first of them stands in for both endpoints; the full blend is attached further
                // down.
                if ((startColor.IsEmpty && endColor.IsEmpty) || (startColor.A == 0 && endColor.A == 0)) {
                    colorBlend = lgBrush.InterpolationColors;
                    startColor = colorBlend.Colors[0];
                    endColor = startColor;
                }
                // The PDF gradient is always created in horizontal mode over the source rectangle.
                // The matrix built from the source Transform is then assigned to it.
                PdfBrush linearBrush = new PdfLinearGradientBrush(rect, startColor, endColor, PdfLinearGradientMode.Horizontal);
                TransformMatrix mtr = new TransformMatrix();
                mtr.abdt(lgBrush.Transform);
                (linearBrush as PdfLinearGradientBrush).Matrix = mtr;

                // Interpolation colours and a simple blend are mutually exclusive here. When
                // colorBlend was fetched, its colours and positions win and lgBrush.Blend is not
                // consulted.
                if (colorBlend != null) {
                    Color[] colors = colorBlend.Colors;
                    // Colours are converted to their PDF form, while the positions array is passed
                    // over as is, so both arrays keep the same length.
                    PdfColorBlend cb = new PdfColorBlend(colors.Length);
                    cb.Colors = ToPdfColors(colors);
                    cb.Positions = colorBlend.Positions;
                    (linearBrush as PdfLinearGradientBrush).InterpolationColors = cb;
                } else {
                    Blend blend = lgBrush.Blend;
                    if (blend != null) {
                        PdfBlend b = new PdfBlend();
                        b.Factors = blend.Factors;
                        b.Positions = blend.Positions;
                        (linearBrush as PdfLinearGradientBrush).Blend = b;
                    }
                }

                // Only Tile and TileFlipX extend the gradient past both ends. Every other wrap
                // mode keeps the PDF brush's default extend setting.
                if (lgBrush.WrapMode == WrapMode.Tile || lgBrush.WrapMode == WrapMode.TileFlipX) {
                    (linearBrush as PdfLinearGradientBrush).Extend = PdfExtend.Both;
                }

                // Opacity comes from the start colour alone. In the interpolation case that is the
                // first blend colour, so later blend stops with different alpha do not change it.
                alpha = startColor.A / 255f;
                br = linearBrush;
            } else if (hatchBrush != null) {
                return ToPdfHatchBrush(hatchBrush, out alpha);
            } else if (pgBrush != null) {
                // Path gradients are approximated by solid black, with opacity taken from the
                // gradient's centre colour.
                br = new PdfSolidBrush(Color.Black);
                alpha = pgBrush.CenterColor.A / 255f;
            } else {
                // The message is an encoded string with the offending brush appended. The second
                // argument becomes the exception's parameter name.
                throw new ArgumentException(PdfNamedAction.b("庡杧檥慇䐠湯湯整潲琭呹数佛慰敱>", 3) + brush, PdfNamedAction.b("潣整ⴠ", 3));
            }

            return br;
        }

        /// Creates pdf mask from image to be drawn as mask.
        /// Image.
        /// Pdf mask.
        private PdfMask ToPdfMask(Bitmap bitmap)
        {
            // Stays null for pixel formats not listed below, such as 24bpp RGB, because those
            // carry no alpha to mask with.
            PdfMask mask = null;

            switch (bitmap.PixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                case PixelFormat.Format4bppIndexed:
                case PixelFormat.Format8bppIndexed:
                    Color[] entries = bitmap.Palette.Entries;
                    int flags = bitmap.Palette.Flags;
                    // Indexed bitmaps can carry alpha only through their palette, so that decision
                    // is delegated to ToIndexedPdfMask.
                    mask = ToIndexedPdfMask(flags, bitmap, entries);
                    break;
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                    // Formats with 32bpp ARGB always get a mask, even when every pixel is opaque.
                    mask = new PdfImageMask(new PdfBitmap(PdfBitmap.chr(bitmap)));
                    break;
            }
            return mask;
        }

        /// Create pdf mask from color palette, image and flags.
        /// Flags.
        /// Image to be used as mask
        /// Color palette.
        /// Pdf mask.
        private PdfMask ToIndexedPdfMask(int flags, Image image, Color[] entries)
        {
            PdfMask mask = null;
            bool hasTransparency = false;
            // Flag value 1 is the GDI+ palette flag meaning the palette contains alpha. Without
            // it, entry alpha is not examined and no mask is built.
            if (flags == 1)
            {
                // The loop does not stop at the first hit. The result is simply true if any entry
                // has alpha below 255; for example, a palette with one fully transparent entry
                // yields a mask.
                for (int i = 0, len = entries.Length; i < len; ++i)
                {
                    int alpha = entries[i].A;
                    if (alpha < 255)
                    {
                        hasTransparency = true;
                    }
                }
            }
            if (hasTransparency)
            {
                mask = new PdfImageMask(new PdfBitmap(PdfBitmap.cht(image)));
            }
            return mask;
        }

        /// Creates pdf brush from generic hatch brush.
        /// Generic hatch brush.
        /// Pdf brush alpha.
        /// Pdf brush.
        private PdfBrush ToPdfHatchBrush(HatchBrush hatchBrush, out float alpha)
        {
            Color foreground = hatchBrush.ForegroundColor;
            Color background = hatchBrush.BackgroundColor;
            HatchStyle style = hatchBrush.HatchStyle;
            // Every hatch pattern is drawn on a fixed 8x8 tile, regardless of the source brush's
            // scale.
            SizeF brushSize = new SizeF(8, 8);
            PdfTilingBrush tillingBrush = new PdfTilingBrush(brushSize);
            PdfCanvas tileCanvas = tillingBrush.Graphics;
            // The pen is created per call, so the width and dash changes below only affect this
            // tile. Opacity is taken from the foreground colour unless the fallback case overrides
            // it.
            PdfPen brushPen = new PdfPen(foreground, 1);
            alpha = foreground.A / 255f;

            // The background is painted only when it is non-empty and not fully transparent.
            // Otherwise the gaps between hatch lines stay transparent in the PDF pattern.
            if (!background.IsEmpty && background.A != 0) {
                tileCanvas.DrawRectangle(new PdfSolidBrush(background), new RectangleF(PointF.Empty, brushSize));
            }

            switch (style) {
                case HatchStyle.Horizontal:
                    DrawHorizontalLines(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.ForwardDiagonal:
                    DrawDiagonalCross(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.BackwardDiagonal:
                    DrawDiagonalSlash(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.Cross:
                    DrawPlusMarker(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.DiagonalCross:
                    DrawDiagonalCross(tileCanvas, brushPen, brushSize);
                    DrawDiagonalSlash(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.LightDownwardDiagonal:
                    DrawDiagonalHatch(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.LightUpwardDiagonal:
                    DrawCrossArrows(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.DarkDownwardDiagonal:
                    // The dark variants reuse the light drawing routine with a 2-unit pen instead
                    // of 1.
                    brushPen.Width = 2;
                    DrawDiagonalHatch(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.DarkUpwardDiagonal:
                    brushPen.Width = 2;
                    DrawCrossArrows(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.LightVertical:
                    DrawVerticalLines(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.DarkVertical:
                    brushPen.Width = 2;
                    DrawVerticalLines(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.LightHorizontal:
                    DrawHorizontalLines(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.DarkHorizontal:
                    brushPen.Width = 2;
                    DrawHorizontalLines(tileCanvas, brushPen, brushSize);
                    break;
                // The dashed variants reuse the plain routines with a dashed pen.
                case HatchStyle.DashedDownwardDiagonal:
                    brushPen.DashStyle = PdfDashStyle.Dash;
                    DrawDiagonalHatch(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.DashedUpwardDiagonal:
                    brushPen.DashStyle = PdfDashStyle.Dash;
                    DrawCrossArrows(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.DashedHorizontal:
                    brushPen.DashStyle = PdfDashStyle.Dash;
                    DrawHorizontalLines(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.DashedVertical:
                    brushPen.DashStyle = PdfDashStyle.Dash;
                    DrawVerticalLines(tileCanvas, brushPen, brushSize);
                    break;
                // These styles keep the tiling brush but draw no lines, so the tile shows only the
                // background, or nothing if no background was painted.
                case HatchStyle.LargeConfetti:
                case HatchStyle.Divot:
                    break;
                case HatchStyle.DottedGrid:
                    brushPen.DashStyle = PdfDashStyle.Dot;
                    DrawPlusMarker(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.DottedDiamond:
                    brushPen.DashStyle = PdfDashStyle.Dot;
                    DrawDiagonalCross(tileCanvas, brushPen, brushSize);
                    DrawDiagonalSlash(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.DiagonalBrick:
                    DrawDiagonalCross(tileCanvas, brushPen, brushSize);
                    DrawHalfDiagonal(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.HorizontalBrick:
                    DrawBrickPattern(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.Weave:
                    DrawGlyphLines(tileCanvas, brushPen, brushSize);
                    break;
                case HatchStyle.LargeCheckerBoard:
                    // LargeCheckerBoard passes 4, half of the 8-unit tile, to the checker helper.
                    DrawCheckerPattern(tileCanvas, brushPen, brushSize, 4);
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
                default:
                    alpha = 0.5f;
                    tillingBrush = null;
                    break;
            }

            // A non-null tiling brush means one of the drawn cases above ran, including the
            // empty-tile cases.
            if (tillingBrush != null) {
                return tillingBrush;
            }

            return new PdfSolidBrush(foreground);
        }
}
