/*
 * Drawing helpers. One computes an image's size for a target DPI, others copy size and rectangle
 * structs or widen integer geometry to float. The rest measure text and glyph widths with a
 * TextMeasurer from XlsWorkbookLoader.LoadSheetByName. These measuring helpers either take a
 * measurer or load a new one for a font name and style, always passing false as the third
 * argument.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class GraphicsUtilities
{
  internal static int[] GetImagePixelSize(bool keepPixelSize, byte[] imageData, int dpi)
  {
    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(imageData);
    System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
    int[] size = new int[2];
    // When the image carries no resolution of its own, both resolutions fall back to 96.
    bool hasRealDpi = (image.Flags & (int) ImageFlags.HasRealDpi) == (int) ImageFlags.HasRealDpi;
    double horizontalDpi = 96.0;
    double verticalDpi = 96.0;
    if (hasRealDpi)
    {
      horizontalDpi = image.HorizontalResolution;
      verticalDpi = image.VerticalResolution;
    }
    // Scaling is skipped only when the caller asks to keep pixel size and the image has no real
    // DPI. For example, a 200-pixel-wide image at 72 DPI with dpi 144 gives (int)(200*144/72+0.5)
    // = 400.
    if (!keepPixelSize || hasRealDpi)
    {
      // Adding 0.5 before truncation rounds the positive result to the nearest whole pixel.
      size[0] = (int) (image.Width * dpi / horizontalDpi + 0.5);
      size[1] = (int) (image.Height * dpi / verticalDpi + 0.5);
    }
    else
    {
      size[0] = image.Width;
      size[1] = image.Height;
    }
    // The image is disposed before its stream is closed, because Image.FromStream needs the stream
    // for the image's whole lifetime.
    image.Dispose();
    memoryStream.Close();
    return size;
  }

  internal static System.Drawing.RectangleF GetPathBounds(System.Drawing.Drawing2D.GraphicsPath path)
  {
    return path.GetBounds();
  }

  internal static System.Drawing.Size CloneSize(System.Drawing.Size size)
  {
    return new System.Drawing.Size(size.Width, size.Height);
  }

  internal static System.Drawing.SizeF CloneSizeF(System.Drawing.SizeF size)
  {
    return new System.Drawing.SizeF(size.Width, size.Height);
  }

  internal static System.Drawing.RectangleF CloneRectangleF(System.Drawing.RectangleF rectangle)
  {
    return new System.Drawing.RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
  }

  internal static System.Drawing.Rectangle CloneRectangle(System.Drawing.Rectangle rectangle)
  {
    return new System.Drawing.Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
  }

  internal static System.Drawing.RectangleF ToRectangleF(System.Drawing.Rectangle rectangle)
  {
    // The implicit Rectangle-to-RectangleF conversion does the work, just as Size-to-SizeF does
    // below.
    return rectangle;
  }

  internal static System.Drawing.SizeF ToSizeF(System.Drawing.Size size)
  {
    return size;
  }

  internal static float[] GetTransformElements(System.Drawing.Drawing2D.Matrix matrix)
  {
    // Elements returns the matrix's six affine values as an array.
    return matrix.Elements;
  }

  internal static TextMeasurer CreateTextFont(string fontName, System.Drawing.FontStyle style)
  {
    return XlsWorkbookLoader.LoadSheetByName(fontName, style, false);
  }

  internal static int MeasureStringWidth(string text, TextMeasurer measurer, int fontSize)
  {
    return measurer.MeasureTextPixels(text, fontSize);
  }

  internal static int MeasureStringWidthWithFont(string text, string fontName, int fontSize, System.Drawing.FontStyle style)
  {
    // A new measurer is loaded on every call. To measure many strings, callers can pass one
    // measurer from CreateTextFont to MeasureStringWidth.
    TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(fontName, style, false);
    return measurer.MeasureTextPixels(text, fontSize);
  }

  internal static float MeasureCharWidth(char character, TextMeasurer measurer, int fontSize)
  {
    return measurer.GlyphAdvance(character, fontSize);
  }

  internal static float MeasureCharWidthWithFont(char character, string fontName, int fontSize, System.Drawing.FontStyle style)
  {
    TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(fontName, style, false);
    return measurer.GlyphAdvance(character, fontSize);
  }
}
