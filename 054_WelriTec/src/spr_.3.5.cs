/*
 * Prepares a shape's picture for drawing and then draws the shape. The image method may convert a
 * metafile, shrink oversized bitmaps, turn CMYK and 8bpp indexed bitmaps into 24bpp RGB, and clone
 * a sub-rectangle taken from ImageData.ᜑ(). It then applies the chroma key and the brightness and
 * contrast settings, and returns null on some failures and on out-of-memory. The drawing method
 * picks a target rectangle from the spr᪁ argument and takes one of two paths depending on bya().
 * It either reloads child images through that pipeline and passes the result on, or draws the
 * shape on a translated Graphics. It finishes by emitting any hyperlink.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class spr᪺ : RendererBase, System.IDisposable
{
    // GDI+ 32 bpp CMYK pixel format, not exposed by the PixelFormat enumeration.
    private const PixelFormat PixelFormat32bppCmyk = (PixelFormat) 8207;

    private Image ᜀ(ShapeObject A_0)
    {
      if (sprᨢ.ᜀ(A_0.ImageData.ᜑ()))
        return null;
      Image image = A_0.ImageData.Image;
      // Captured before any conversion so later steps can see whether converting a metafile
      // changed the resolution.
      string pixelFormatName = image.PixelFormat.ToString().ToLowerInvariant();
      float resolution = image.HorizontalResolution;
      if (image is Metafile)
        image = ᜃ(image);
      float scale = 1f;
      // Images over 5000 px on either side are shrunk to fit within 5000x5000 with the aspect
      // ratio kept, unless the pixel format name contains the given text. For example, 10000x4000
      // gives scale min(0.5, 1.25) = 0.5, which becomes 5000x2000.
      if (image != null && (image.Width > 5000 || image.Height > 5000) && !pixelFormatName.Contains(BookmarkStart.b("뼯뼛뾙뺷뾙뺷뺢뺜뺶뿤뻧", 14)))
      {
        scale = (float) Math.Min(5000f / image.Width, 5000f / image.Height);
        image = ᜀ(image, image.Width * scale, image.Height * scale);
      }
      else if (resolution != image.HorizontalResolution)
      {
        // The ratio of the new resolution to the old is rounded to one decimal. For example,
        // 300/96 = 3.125 gives 3.1, and the crop bounds below are scaled by this.
        scale = (float) Math.Round((double) (image.HorizontalResolution / resolution), 1);
      }
      if (image is Bitmap && image.PixelFormat == PixelFormat32bppCmyk)
      {
        Bitmap cmykBitmap = image as Bitmap;
        RectangleF rectangleF = new RectangleF(PointF.Empty, image.Size);
        try
        {
          image = cmykBitmap.Clone(rectangleF, PixelFormat.Format24bppRgb);
        }
        catch (OutOfMemoryException)
        {
          return null;
        }
      }
      if (!sprᨢ.ᜀ(A_0.ImageData.ᜑ()) && image is Bitmap)
      {
        Bitmap source = image as Bitmap;
        GraphicsUnit unit = GraphicsUnit.Pixel;
        RectangleF bounds = image.GetBounds(ref unit);
        bounds = A_0.ImageData.ᜑ().ᜀ(bounds);
        if (scale > 0f && scale != 1f)
          bounds = new RectangleF((float) (int) (bounds.X * scale), (float) (int) (bounds.Y * scale), (float) (int) (bounds.Width * scale), (float) (int) (bounds.Height * scale));
        try
        {
          image = source.Clone(bounds, image.PixelFormat);
          // The indexed image is redrawn unscaled into a 24bpp RGB bitmap with the same DPI, so
          // later steps work on direct-color pixels.
          if (image is Bitmap && image.PixelFormat == PixelFormat.Format8bppIndexed)
          {
            try
            {
              Bitmap bitmap1 = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
              bitmap1.SetResolution(image.HorizontalResolution, image.VerticalResolution);
              using (Graphics graphics = Graphics.FromImage((Image) bitmap1))
                graphics.DrawImageUnscaled(image, 0, 0);
              image = (Image) bitmap1;
            }
            catch (OutOfMemoryException)
            {
              return null;
            }
          }
        }
        catch (OutOfMemoryException)
        {
          return null;
        }
      }
      if (!A_0.ImageData.ChromaKey.IsEmpty)
      {
        try
        {
          // The default Bitmap format keeps an alpha channel, so keyed pixels stay transparent
          // after the redraw.
          Bitmap bitmap2 = new Bitmap(image.Width, image.Height);
          Graphics graphics1 = Graphics.FromImage((Image) bitmap2);
          try
          {
            // The tolerance of 24 per channel gives the range that SetColorKey makes transparent.
            // Bounds are clamped to 0..255, so a key of (250, 10, 128) gives a low of (226, 0,
            // 104) and a high of (255, 34, 152).
            int num = 24;
            ImageAttributes imageAttributes = new ImageAttributes();
            Color color1 = A_0.ImageData.ChromaKey;
            Color color2 = Color.FromArgb(0, color1.R - num >= 0 ? A_0.ImageData.ChromaKey.R - num : 0, A_0.ImageData.ChromaKey.G - num >= 0 ? A_0.ImageData.ChromaKey.G - num : 0, A_0.ImageData.ChromaKey.B - num >= 0 ? A_0.ImageData.ChromaKey.B - num : 0);
            Color color3 = A_0.ImageData.ChromaKey;
            Color color4 = Color.FromArgb(0, color3.R + num <= (int) byte.MaxValue ? A_0.ImageData.ChromaKey.R + num : (int) byte.MaxValue, A_0.ImageData.ChromaKey.G + num <= (int) byte.MaxValue ? A_0.ImageData.ChromaKey.G + num : (int) byte.MaxValue, A_0.ImageData.ChromaKey.B + num <= (int) byte.MaxValue ? A_0.ImageData.ChromaKey.B + num : (int) byte.MaxValue);
            imageAttributes.SetColorKey(color2, color4);
            graphics1.DrawImage(image, new Rectangle(0, 0, bitmap2.Width, bitmap2.Height), 0, 0, bitmap2.Width, bitmap2.Height, GraphicsUnit.Pixel, imageAttributes);
            graphics1.Dispose();
            imageAttributes.Dispose();
          }
          finally
          {
            if (graphics1 != null)
              ((System.IDisposable) graphics1).Dispose();
          }
          image = (Image) bitmap2;
        }
        catch (OutOfMemoryException)
        {
          return null;
        }
      }
      if ((double) A_0.ImageData.Brightness != 0.0 || (double) A_0.ImageData.Contrast != 0.0)
      {
        try
        {
          // Brightness is a percentage that becomes an additive offset in the matrix translation
          // row. Contrast of c% scales R, G and B by 1 + c/100. For example, Brightness 20 with
          // Contrast -50 maps a channel value of 0.6 to 0.6*0.5+0.2 = 0.5.
          float brightness = (float) A_0.ImageData.Brightness / 100f;
          float contrast = (double) A_0.ImageData.Contrast != 0.0 ? 1f + (float) A_0.ImageData.Contrast / 100f : 1f;
          float[][] matrix;
          if ((double) A_0.ImageData.Contrast == 0.0 && (double) A_0.ImageData.Brightness != 0.0)
          {
            matrix = new float[][]
            {
              new float[] { 1f, 0f, 0f, 0f, 0f },
              new float[] { 0f, 1f, 0f, 0f, 0f },
              new float[] { 0f, 0f, 1f, 0f, 0f },
              new float[] { 0f, 0f, 0f, 1f, 0f },
              new float[] { brightness, brightness, brightness, 0f, 1f }
            };
          }
          else if ((double) A_0.ImageData.Contrast != 0.0 && (double) A_0.ImageData.Brightness == 0.0)
          {
            matrix = new float[][]
            {
              new float[] { contrast, 0f, 0f, 0f, 0f },
              new float[] { 0f, contrast, 0f, 0f, 0f },
              new float[] { 0f, 0f, contrast, 0f, 0f },
              new float[] { 0f, 0f, 0f, 1f, 0f },
              new float[] { 0f, 0f, 0f, 0f, 1f }
            };
          }
          else
          {
            matrix = new float[][]
            {
              new float[] { contrast, 0f, 0f, 0f, 0f },
              new float[] { 0f, contrast, 0f, 0f, 0f },
              new float[] { 0f, 0f, contrast, 0f, 0f },
              new float[] { 0f, 0f, 0f, 1f, 0f },
              new float[] { brightness, brightness, brightness, 0f, 1f }
            };
          }
          ImageAttributes imageAttributes = new ImageAttributes();
          imageAttributes.ClearColorMatrix();
          imageAttributes.SetColorMatrix(new ColorMatrix(matrix));
          Bitmap bitmap2 = new Bitmap(image.Width, image.Height);
          Graphics graphics2 = Graphics.FromImage((Image) bitmap2);
          try
          {
            // The white fill means transparent areas, such as chroma-keyed pixels, come out white
            // after the adjustment.
            graphics2.Clear(Color.White);
            graphics2.DrawImage(image, new Rectangle(0, 0, bitmap2.Width, bitmap2.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
            graphics2.Dispose();
          }
          finally
          {
            if (graphics2 != null)
              ((System.IDisposable) graphics2).Dispose();
          }
          imageAttributes.Dispose();
          image = (Image) bitmap2;
        }
        catch (OutOfMemoryException)
        {
          // If memory runs out during adjustment, a copy of the unadjusted image is returned
          // instead of null.
          return new Bitmap(image);
        }
      }
      return image;
    }

    internal void ᜀ(ShapeObject A_0, spr᪁ A_1)
    {
      // Zero-width or zero-height shapes are skipped only when they carry an image or are groups.
      if ((A_0.Width == 0.0 || A_0.Height == 0.0) && (A_0.HasImage || A_0 is ShapeGroup))
        return;
      RectangleF rectangleF1 = A_1.dpe();
      // Inline shapes with a rotation use the dpf() rectangle when it is non-empty, and dpe()
      // otherwise.
      if (A_0.TextWrappingStyle == TextWrappingStyle.Inline && A_0.Rotation != 0.0)
      {
        RectangleF clipBounds = A_1.dpf();
        if (!clipBounds.IsEmpty)
          rectangleF1 = A_1.dpf();
      }
      if (this.bya())
      {
        // Each child picture goes through the processing above and is reloaded into its ImageData.
        // A child whose processing returns null keeps its existing image.
        foreach (ShapeObject childObject in A_0.ChildObjects)
        {
          if (childObject.HasImage)
          {
            Image image = this.ᜀ(childObject);
            if (image != null)
              childObject.ImageData.LoadImage(image);
          }
        }
        this.ᜍ().ᜀ(rectangleF1.Location, A_0.aga());
      }
      else
      {
        // The translation is scoped by Save and Restore so it does not shift later drawing on the
        // same Graphics.
        GraphicsState gstate = this.ᜐ().Save();
        this.ᜐ().TranslateTransform(rectangleF1.X, rectangleF1.Y);
        A_0.ᜀ(this.ᜐ(), this.IsRetrieveLineCount);
        this.ᜐ().Restore(gstate);
      }
      // An owning hyperlink field takes priority over the shape's own HyperlinkAddress. Both use
      // the unrotated dpe() rectangle as the link area.
      if (A_0.OwnerHyperlinkField != null)
      {
        Hyperlink hyperlink = new Hyperlink(A_0.OwnerHyperlinkField);
        this.ᜀ(hyperlink, A_1.dpe());
      }
      else if (A_0.HasHyperlink && !string.IsNullOrEmpty(A_0.HyperlinkAddress))
      {
        this.ᜀ(A_0.HyperlinkAddress, A_1.dpe());
      }
    }
}
