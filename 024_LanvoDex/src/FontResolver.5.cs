/*
 * Converts a System.Drawing brush into a PDF brush and reports separately, as an opacity from 0 to
 * 1, how transparent it should be. ConvertBrush checks the concrete brush type. Solid brushes map
 * directly. Texture brushes become tiling brushes whose cell holds the image and any mirrored
 * copies that the wrap mode asks for. Linear gradients copy their rectangle, colors, transform and
 * blend. Hatch brushes go to ConvertHatchBrush, and path gradients fall back to plain black.
 * Bitmaps drawn into texture tiles get a transparency mask through ConvertBitmapToMask, which uses
 * BuildIndexedMask for palette images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;
using LanvoDex.Graphics;

partial class FontResolver : IDisposable
{
    /// <summary>
    /// Returns the PDF brush and sets alpha from a color's A channel divided by 255. A null brush,
    /// or any type other than the five checked here, matches no branch and ends in the
    /// ArgumentException at the bottom.
    /// </summary>
    private PdfBrush ConvertBrush(Brush brush, out float alpha)
    {
      PdfBrush result;
      SolidBrush solidBrush = brush as SolidBrush;
      TextureBrush textureBrush = brush as TextureBrush;
      LinearGradientBrush linearBrush = brush as LinearGradientBrush;
      HatchBrush hatchBrush = brush as HatchBrush;
      PathGradientBrush pathBrush = brush as PathGradientBrush;
        // Texture brushes never set alpha again, so they always report full opacity of 1.
        alpha = 1.0f;
        result = null;
      if (solidBrush != null)
      {
        result = new PdfSolidBrush(solidBrush.Color);
        Color solidColor = solidBrush.Color;
        // An A of 51, for example, gives an alpha of 0.2, and an A of 255 gives 1.
        alpha = ((float) solidColor.A) / 255.0f;
      }
      else if (textureBrush != null)
      {
        Image image = textureBrush.Image;
        PdfImage pdfImage = PdfImage.FromImage(image);
        PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
        float width = image.Width;
        float height = image.Height;
        PdfTilingBrush tilingBrush;
        // Flip modes double the cell along each mirrored axis so that one cell holds the original
        // plus its mirror. A 20x10 image with TileFlipX gives a 40x10 cell, and with TileFlipXY
        // gives a 40x20 cell.
        if (textureBrush.WrapMode == WrapMode.TileFlipX)
        {
          tilingBrush = new PdfTilingBrush(new SizeF(width * 2f, height));
        }
        else if (textureBrush.WrapMode == WrapMode.TileFlipXY)
        {
          tilingBrush = new PdfTilingBrush(new SizeF(width * 2f, height * 2f));
        }
        else if (textureBrush.WrapMode == WrapMode.TileFlipY)
        {
          tilingBrush = new PdfTilingBrush(new SizeF(width, height * 2f));
        }
        else if (textureBrush.WrapMode == WrapMode.Clamp)
        {
          tilingBrush = new PdfTilingBrush(new SizeF(width, height));
          tilingBrush.cmr(10000.0f, 10000.0f);
        }
        else
        {
          tilingBrush = new PdfTilingBrush(new SizeF(width, height));
        }
        // Only bitmaps get a mask and mirrored copies. Any other image kind is drawn once,
        // unflipped, at the cell origin.
        if (pdfImage is PdfBitmap)
        {
          Bitmap bitmap = image as Bitmap;
          PdfBitmap pdfBitmap = pdfImage as PdfBitmap;
          // The mask is null for pixel formats that carry no alpha, and the bitmap is then left
          // unmasked.
          PdfMask mask = this.ConvertBitmapToMask(bitmap);
          if (mask != null)
          {
            pdfBitmap.Mask = mask;
          }
          if (textureBrush.WrapMode == WrapMode.TileFlipX)
          {
            // Clone first because RotateFlip changes the bitmap in place, and the source image
            // must stay unflipped for the tile's left half.
            Bitmap flippedX = (Bitmap) bitmap.Clone();
            flippedX.RotateFlip(RotateFlipType.RotateNoneFlipX);
            PdfImage flippedXImage = PdfImage.FromImage((Image) flippedX);
            tilingBrush.Graphics.DrawImage((PdfImage) pdfBitmap, PointF.Empty, (SizeF) image.Size);
            // The mirrored copy starts at x = image.Width and fills the right half of the doubled
            // cell.
            tilingBrush.Graphics.DrawImage(flippedXImage, new PointF((float) image.Width, 0.0f), (SizeF) image.Size);
          }
          else if (textureBrush.WrapMode == WrapMode.TileFlipXY)
          {
            Bitmap flipped = (Bitmap) bitmap.Clone();
            flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
            PdfImage flippedImage = PdfImage.FromImage((Image) flipped);
            tilingBrush.Graphics.DrawImage((PdfImage) pdfBitmap, PointF.Empty, (SizeF) image.Size);
            tilingBrush.Graphics.DrawImage(flippedImage, new PointF((float) image.Width, 0.0f), (SizeF) image.Size);
            // The bottom row uses Rotate180FlipX, which equals a vertical flip. Flipping that copy
            // again in X gives the 180-degree view for the bottom-right quarter, so the four
            // quarters are original, X-mirror, Y-mirror and both.
            flipped = (Bitmap) bitmap.Clone();
            flipped.RotateFlip(RotateFlipType.Rotate180FlipX);
            flippedImage = PdfImage.FromImage((Image) flipped);
            tilingBrush.Graphics.DrawImage(flippedImage, new PointF(0.0f, (float) image.Height), (SizeF) image.Size);
            flipped = (Bitmap) flipped.Clone();
            flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
            flippedImage = PdfImage.FromImage((Image) flipped);
            tilingBrush.Graphics.DrawImage(flippedImage, new PointF((float) image.Width, (float) image.Height), (SizeF) image.Size);
          }
          else if (textureBrush.WrapMode == WrapMode.TileFlipY)
          {
            Bitmap flippedY = (Bitmap) bitmap.Clone();
            // Rotate180FlipX is a pure vertical flip, and that copy is placed below the original
            // at y = image.Height.
            flippedY.RotateFlip(RotateFlipType.Rotate180FlipX);
            PdfImage flippedYImage = PdfImage.FromImage((Image) flippedY);
            tilingBrush.Graphics.DrawImage((PdfImage) pdfBitmap, PointF.Empty, (SizeF) image.Size);
            tilingBrush.Graphics.DrawImage(flippedYImage, new PointF(0.0f, (float) image.Height), (SizeF) image.Size);
          }
          else
          {
            tilingBrush.Graphics.DrawImage((PdfImage) pdfBitmap, PointF.Empty, (SizeF) image.Size);
          }
        }
        else
        {
          tilingBrush.Graphics.DrawImage(pdfImage, PointF.Empty, (SizeF) image.Size);
        }
        result = tilingBrush;
      }
      else if (linearBrush != null)
      {
        PdfLinearGradientBrush gradientBrush = null;
        RectangleF rectangle = linearBrush.Rectangle;
        Color startColor = Color.Empty;
        Color endColor = Color.Empty;
        Color[] linearColors = linearBrush.LinearColors;
        ColorBlend interpolationColors = null;
        // LinearColors holds the start and end colors, read in that order.
        if (linearColors != null)
        {
          startColor = linearColors[0];
          endColor = linearColors[1];
        }
        // A start color that is black, whatever its alpha, combined with TileFlipX makes the two
        // end colors swap places.
        if (startColor.R == 0 && startColor.G == 0 && startColor.B == 0 && linearBrush.WrapMode == WrapMode.TileFlipX)
        {
          startColor = linearColors[1];
          endColor = linearColors[0];
        }
        // When both end colors are fully transparent, the colors are taken from
        // InterpolationColors instead. Both ends are set to its first color, and the full color
        // list is applied further down.
        if (startColor.A == 0 && endColor.A == 0)
        {
          interpolationColors = linearBrush.InterpolationColors;
          startColor = interpolationColors.Colors[0];
          endColor = startColor;
        }
        // The gradient is always built as horizontal over the source rectangle. The source brush's
        // Transform, passed into a BrushMatrix, becomes the gradient matrix.
        gradientBrush = new PdfLinearGradientBrush(rectangle, startColor, endColor, PdfLinearGradientMode.Horizontal);
        BrushMatrix matrix = new BrushMatrix();
        matrix.abfl(linearBrush.Transform);
        gradientBrush.Matrix = matrix;
        // Exactly one of InterpolationColors or Blend is copied. A multi-color blend takes
        // precedence, and its positions are carried over unchanged.
        if (interpolationColors != null)
        {
          Color[] blendColors = interpolationColors.Colors;
          var colorBlend = new PdfColorBlend(blendColors.Length);
          colorBlend.Colors = ConvertColors(blendColors);
          colorBlend.Positions = interpolationColors.Positions;
          gradientBrush.InterpolationColors = colorBlend;
        }
        else
        {
          Blend blend = linearBrush.Blend;
          // Factors and positions are copied as arrays, so they keep their one-to-one pairing.
          if (blend != null)
          {
            PdfBlend pdfBlend = new PdfBlend();
            pdfBlend.Factors = blend.Factors;
            pdfBlend.Positions = blend.Positions;
            gradientBrush.Blend = pdfBlend;
          }
        }
        // Only Tile and TileFlipX extend the gradient past both ends; every other wrap mode keeps
        // the gradient's default extend.
        if (linearBrush.WrapMode == WrapMode.Tile || linearBrush.WrapMode == WrapMode.TileFlipX)
        {
          gradientBrush.Extend = PdfExtend.Both;
        }
        // Opacity comes from the start color only. In the interpolation case, that is the first
        // blend color.
        alpha = ((float) startColor.A) / 255.0f;
        result = gradientBrush;
      }
      else if (hatchBrush != null)
      {
        result = this.ConvertHatchBrush(hatchBrush, out alpha);
      }
      else
      {
        if (pathBrush == null)
        {
          // The exception message is the decoded text with the brush's string form appended, and
          // the same decoded text is passed as the parameter name.
          throw new ArgumentException(PdfNamedAction.b("<?ҿ捥摫敭㻯ⅽ७捯罤數㽥", 4) + (object) brush, PdfNamedAction.b("<?ҿ捥摫敭㻯ⅽ७捯罤數㽥", 4));
        }
        // A path gradient is reduced to solid black, keeping only the opacity of its center color.
        result = new PdfSolidBrush(Color.Black);
        Color centerColor = pathBrush.CenterColor;
        alpha = ((float) centerColor.A) / 255.0f;
      }
      return result;
    }

    /// <summary>
    /// Indexed 1, 4 and 8 bpp bitmaps get a mask only if their palette has transparency. 32bpp ARGB
    /// and premultiplied ARGB always get an image mask. Every other format, such as 24bpp RGB,
    /// returns null.
    /// </summary>
    private PdfMask ConvertBitmapToMask(Bitmap bitmap)
    {
      PdfMask mask;
      PixelFormat pixelFormat = bitmap.PixelFormat;
      mask = (PdfMask) null;
      if (pixelFormat == PixelFormat.Format1bppIndexed || pixelFormat == PixelFormat.Format4bppIndexed || pixelFormat == PixelFormat.Format8bppIndexed)
      {
        Color[] entries = bitmap.Palette.Entries;
        int flags = bitmap.Palette.Flags;
        mask = this.BuildIndexedMask(flags, (Image) bitmap, entries);
      }
      else if (pixelFormat == PixelFormat.Format32bppArgb || pixelFormat == PixelFormat.Format32bppPArgb)
      {
        mask = (PdfMask) new PdfImageMask(new PdfBitmap(PdfBitmap.chg((Image) bitmap)));
      }
      return mask;
    }

    /// <summary>
    /// Returns a mask only when paletteFlags is 1 (the GDI+ has-alpha flag) and some palette entry
    /// has an A below 255. With any other flag value, or with an empty palette, the loop finds
    /// nothing and the method returns null.
    /// </summary>
    private PdfMask BuildIndexedMask(int paletteFlags, Image image, Color[] palette)
    {
      PdfMask mask = (PdfMask) null;
      bool hasTransparency = false;
      int index = 0;
      int count = palette.Length;
      while (index < count)
      {
        if (paletteFlags == 1)
        {
          int entryAlpha = palette[index].A;
          if (255 != entryAlpha)
          {
            hasTransparency = true;
            // Stopping at the first partly transparent entry is enough, because one such entry
            // already requires the mask.
            break;
          }
        }
        ++index;
      }
      if (hasTransparency)
      {
        mask = (PdfMask) new PdfImageMask(new PdfBitmap(PdfBitmap.chi(image)));
      }
      return mask;
    }

    /// <summary>
    /// Builds an 8x8 tiling cell drawn with a 1-unit foreground pen, and sets alpha from the
    /// foreground color. For the styles it cannot draw, it returns a solid foreground brush at half
    /// opacity.
    /// </summary>
    private PdfBrush ConvertHatchBrush(HatchBrush hatchBrush, out float alpha)
    {
      Color foreColor = hatchBrush.ForegroundColor;
      Color backColor = hatchBrush.BackgroundColor;
      SizeF sizeF = new SizeF(8f, 8f);
      PdfTilingBrush pdfTilingBrush = new PdfTilingBrush(sizeF);
      PdfCanvas graphics = pdfTilingBrush.Graphics;
      PdfPen pdfPen = new PdfPen(foreColor, 1f);
      alpha = ((float) foreColor.A) / 255.0f;
      // The background is painted only when it is set and not fully transparent; otherwise the
      // cell stays unpainted so whatever is underneath shows through.
      if (!backColor.IsEmpty && backColor.A != 0)
      {
        graphics.DrawRectangle(new PdfSolidBrush(new PdfRGBColor(backColor)), new RectangleF(PointF.Empty, sizeF));
      }
      HatchStyle hatchStyle = hatchBrush.HatchStyle;
      switch(hatchStyle)
      {
        case HatchStyle.Horizontal:
        {
          this.DrawHorizontalLinesMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.ForwardDiagonal:
        {
          this.DrawBackSlashMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.BackwardDiagonal:
        {
          this.DrawForwardSlashMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.Cross:
        {
          this.DrawCrossMarker(graphics, pdfPen, sizeF);
          break;
        }
        // DiagonalCross is formed by drawing both slash directions over each other.
        case HatchStyle.DiagonalCross:
        {
          this.DrawBackSlashMarker(graphics, pdfPen, sizeF);
          this.DrawForwardSlashMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.LargeCheckerBoard:
        {
          this.FillCheckerboard(graphics, pdfPen, sizeF, 4);
          break;
        }
        case HatchStyle.DiagonalBrick:
        {
          this.DrawBackSlashMarker(graphics, pdfPen, sizeF);
          this.DrawCenterDiagonal(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.HorizontalBrick:
        {
          this.DrawCrossBorder(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.Weave:
        {
          this.DrawGlyphMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.DarkDownwardDiagonal:
        {
          // The Dark styles reuse the same helpers as the Light styles, differing only in a 2-unit
          // pen.
          pdfPen.Width = 2f;
          this.DrawDiagonalArrowMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.DarkUpwardDiagonal:
        {
          pdfPen.Width = 2f;
          this.DrawDiamondMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.DarkHorizontal:
        {
          pdfPen.Width = 2f;
          this.DrawHorizontalLinesMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.DarkVertical:
        {
          pdfPen.Width = 2f;
          this.DrawVerticalLinesMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.LightDownwardDiagonal:
        {
          this.DrawDiagonalArrowMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.LightUpwardDiagonal:
        {
          this.DrawDiamondMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.LightVertical:
        {
          this.DrawVerticalLinesMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.LightHorizontal:
        {
          this.DrawHorizontalLinesMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.DashedDownwardDiagonal:
        {
          // The Dashed and Dotted styles also reuse the line helpers, changing only the pen's dash
          // style.
          pdfPen.DashStyle = PdfDashStyle.Dash;
          this.DrawDiagonalArrowMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.DashedUpwardDiagonal:
        {
          pdfPen.DashStyle = PdfDashStyle.Dash;
          this.DrawDiamondMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.DashedVertical:
        {
          pdfPen.DashStyle = PdfDashStyle.Dash;
          this.DrawVerticalLinesMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.DashedHorizontal:
        {
          pdfPen.DashStyle = PdfDashStyle.Dash;
          this.DrawHorizontalLinesMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.DottedGrid:
        {
          pdfPen.DashStyle = PdfDashStyle.Dot;
          this.DrawCrossMarker(graphics, pdfPen, sizeF);
          break;
        }
        case HatchStyle.DottedDiamond:
        {
          pdfPen.DashStyle = PdfDashStyle.Dot;
          this.DrawBackSlashMarker(graphics, pdfPen, sizeF);
          this.DrawForwardSlashMarker(graphics, pdfPen, sizeF);
          break;
        }
        // LargeConfetti and Divot draw no pattern, so they return the tiling cell holding only the
        // background, if one was painted.
        case HatchStyle.LargeConfetti:
        case HatchStyle.Divot:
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
        {
          // Every listed style, and any style not named above, lands here. Clearing the tiling
          // brush makes the method return a solid foreground-color brush instead, with opacity
          // forced to 0.5 whatever the foreground's own alpha is.
          alpha = 0.5f;
          pdfTilingBrush = (PdfTilingBrush) null;
          break;
        }
      }
      // A non-null tiling brush means a pattern case ran, and only the fallback cases reach the
      // solid brush below.
      if (pdfTilingBrush != null)
      {
        return (PdfBrush) pdfTilingBrush;
      }
      return (PdfBrush) new PdfSolidBrush(new PdfRGBColor(foreColor));
    }
}
