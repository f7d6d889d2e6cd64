/*
 * Turns image stream data into a PixelCanvas, one pixel at a time. DecodeBitmap unpacks samples
 * straight from the stream. DecodeColorImage and DecodeGrayImage first let GDI+ decode the stream
 * into a Bitmap, then copy its locked bytes into an array, with the length clamped by
 * LockedByteCount, and walk that array. With asMask set, each sample becomes the alpha of a white
 * pixel; otherwise it becomes an opaque gray. ConvertPixelToColor maps one pixel index through a
 * PDFColorSpace and memoizes each result in a dictionary the caller supplies, and ParseArray turns
 * space- or newline-separated text into PdfArray entries.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

internal partial class ImageDecoder
{
  /// <summary>
  /// Reads width*height samples of asfq() bits each from the stream, most significant bit first.
  /// The bit buffer is reset at every row, so each row starts on a byte boundary.
  /// </summary>
  internal PixelCanvas DecodeBitmap(Stream stream, bool asMask)
  {
    int width = (int) this.asfy();
    int height = (int) this.asfo();
    int bitsPerComponent = this.asfq();
    PixelCanvas canvas = new PixelCanvas(width, height);
    PdfArray decodeArray = null;
    PdfDictionary dictionary = this.asep;
    if (dictionary.kiu(PdfNamedAction.b("", 16)) is PdfArray)
      decodeArray = dictionary.kiu(PdfNamedAction.b("", 16)) as PdfArray;
    if (dictionary.kiu(PdfNamedAction.b("", 16)) is PdfArray)
      decodeArray = dictionary.kiu(PdfNamedAction.b("", 16)) as PdfArray;
    bool invertByDecode = false;
    // The flag is set only when the aeds() value of the array's first entry equals 1.
    if (decodeArray != null && PdfStringHelpers.ConvertToPdfObject(decodeArray.apoh(0)).aeds() == 1)
      invertByDecode = true;
    bool inverted = this.asga();
    for (int y = 0; y < height; y++)
    {
      int buffer = 0;
      int bitCount = 0;
      for (int x = 0; x < width; x++)
      {
        // When fewer bits are left than one sample needs, the next byte is appended. For example,
        // with 4 bits and an empty buffer, reading 0xA7 gives sample 0xA >> 0 = 10, the buffer
        // becomes 0x07 with 4 bits left, and the next pixel takes sample 7.
        if (bitCount < bitsPerComponent)
        {
          buffer <<= 8;
          buffer |= stream.ReadByte();
          bitCount += 8;
        }
        byte sample = (byte) (buffer >> bitCount - bitsPerComponent);
        buffer ^= sample << bitCount - bitsPerComponent;
        bitCount -= bitsPerComponent;
        // One-bit samples are widened to 0 or 255. Other depths keep their raw value, so a 4-bit
        // maximum stays 15.
        if (bitsPerComponent == 1 && sample > 0)
          sample = byte.MaxValue;
        // Inversion applies only to masks. If both flags are set, the sample is still flipped only
        // once.
        if (asMask && (inverted || invertByDecode))
          sample = (byte) (byte.MaxValue - sample);
        Color color = asMask
          ? Color.FromArgb(sample, 255, 255, 255)
          : Color.FromArgb(255, sample, sample, sample);
        canvas.iao(x, y, color.R, color.G, color.B, color.A);
      }
    }
    return canvas;
  }

  internal PixelCanvas DecodeColorImage(
    PDFColorSpace colorSpace,
    Stream stream,
    int width,
    int height,
    bool asMask)
  {
    byte[] rgbBytes = new byte[3];
    Bitmap bitmap = Image.FromStream(stream) as Bitmap;
    Rectangle rect = new Rectangle(0, 0, width, height);
    BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
    IntPtr scan0 = bitmapData.Scan0;
    int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
    int bytesPerPixel = bitsPerPixel / 8;
    int rowLength = bytesPerPixel * width;
    // Formats below 8 bits per pixel give 0 here, so the row length is rounded up to whole bytes.
    // For example, a width of 10 at 1 bit per pixel gives 10/8 = 1 with a remainder, so the row is
    // 2 bytes.
    if (bytesPerPixel == 0)
    {
      rowLength = width * bitsPerPixel / 8;
      if (width * bitsPerPixel % 8 != 0)
        rowLength++;
    }
    byte[] pixels = new byte[rowLength * height];
    // The byte count is limited to what the locked region holds, so Marshal.Copy never reads
    // beyond it.
    Marshal.Copy(scan0, pixels, 0, ImageDecoder.LockedByteCount(bitmapData, height, pixels.Length));
    bitmap.UnlockBits(bitmapData);
    PixelCanvas canvas = new PixelCanvas(width, height);
    for (int y = 0; y < height; y++)
    {
      int buffer = 0;
      int position = 0;
      for (int x = 0; x < width; x++)
      {
        byte current = pixels[position++];
        // Only bytesPerPixel 0 and 1 match a case. Any other width writes no pixels.
        switch (bytesPerPixel)
        {
          // Each byte holds eight pixels, most significant bit first. Bits past the row's width
          // are skipped, and each bit is scaled by ScaleToUnit before the color space converts it
          // and the result is multiplied by 255.
          case 0:
            for (int bit = 0; bit < 8; bit++)
            {
              if (x + bit < width)
              {
                byte bitValue = (byte) (current >> 7 - bit & 1);
                float[] rgb = colorSpace.ToRGB(new float[] { this.ScaleToUnit(bitValue) });
                rgbBytes[0] = (byte) (rgb[0] * 255f);
                rgbBytes[1] = (byte) (rgb[1] * 255f);
                rgbBytes[2] = (byte) (rgb[2] * 255f);
                canvas.iao(x + bit, y, rgbBytes[0], rgbBytes[1], rgbBytes[2], (byte) 255);
              }
            }
            break;
          // Three consecutive bytes are combined with the 0.299/0.587/0.114 luma weights into one
          // gray byte, from which an asfq()-bit sample is then shifted out as in DecodeBitmap.
          case 1:
            if (position < this.asfq())
            {
              buffer <<= 8;
              byte gray = (byte) (0.299 * current + 0.587 * pixels[position++] + 0.114 * pixels[position++]);
              buffer |= gray;
              position += 8;
            }
            byte sample = (byte) (buffer >> position - this.asfq());
            buffer ^= sample << position - this.asfq();
            position -= this.asfq();
            Color color = asMask
              ? Color.FromArgb(sample, 255, 255, 255)
              : Color.FromArgb(255, sample, sample, sample);
            // The alpha argument is fixed at 255, so for masks color.A is not used and the pixel
            // is opaque white.
            canvas.iao(x, y, color.R, color.G, color.B, (byte) 255);
            break;
        }
      }
    }
    return canvas;
  }

  /// <summary>
  /// Width and height come from asfy() and asfo(), and the copied buffer holds one byte per pixel.
  /// </summary>
  internal PixelCanvas DecodeGrayImage(Stream stream, bool asMask)
  {
    int width = (int) this.asfy();
    int height = (int) this.asfo();
    Bitmap bitmap = Image.FromStream(stream) as Bitmap;
    Rectangle rect = new Rectangle(0, 0, width, height);
    BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
    IntPtr scan0 = bitmapData.Scan0;
    byte[] pixels = new byte[width * height];
    Marshal.Copy(scan0, pixels, 0, ImageDecoder.LockedByteCount(bitmapData, height, pixels.Length));
    bitmap.UnlockBits(bitmapData);
    int bitsPerComponent = this.asfq();
    PixelCanvas canvas = new PixelCanvas(width, height);
    // Any exception in the loop is swallowed, and the canvas is returned with whatever pixels were
    // already written.
    try
    {
      for (int y = 0; y < height; y++)
      {
        int buffer = 0;
        int position = 0;
        for (int x = 0; x < width; x++)
        {
          if (position < bitsPerComponent)
          {
            buffer <<= 8;
            // Each refill reads three bytes and weights them by luma before adding them to the bit
            // buffer.
            byte gray = (byte) (0.299 * pixels[position++] + 0.587 * pixels[position++] + 0.114 * pixels[position++]);
            buffer |= gray;
            position += 8;
          }
          byte sample = (byte) (buffer >> position - bitsPerComponent);
          buffer ^= sample << position - bitsPerComponent;
          position -= bitsPerComponent;
          Color color = asMask
            ? Color.FromArgb(sample, 255, 255, 255)
            : Color.FromArgb(255, sample, sample, sample);
          canvas.iao(x, y, color.R, color.G, color.B, (byte) 255);
        }
      }
    }
    catch (Exception)
    {
    }
    return canvas;
  }

  private static int LockedByteCount(BitmapData data, int height, int requested)
  {
    // A positive stride allows stride*height bytes. A negative (bottom-up) stride allows only its
    // absolute value. The result is clamped to 0..requested; for example, stride 40, height 10 and
    // requested 300 give 300, and stride -40 gives 40.
    long available = data.Stride > 0 ? (long) data.Stride * height : -(long) data.Stride;
    return (int) Math.Max(0L, Math.Min(requested, available));
  }

  /// <summary>
  /// Returns an empty string when the dictionary is null or lacks the entry. Otherwise it passes
  /// the entry's value to the other overload with true.
  /// </summary>
  private string ResolveColorSpaceName(PdfDictionary dictionary, bool resolve)
  {
    string empty = string.Empty;
    if (dictionary == null || !dictionary.ContainsKey2(PdfNamedAction.b("", 19)))
      return empty;
    return this.ResolveColorSpaceName(dictionary.kiu(PdfNamedAction.b("", 19)), true);
  }

  private static Color ConvertPixelToColor(
    byte[] data,
    PDFColorSpace colorSpace,
    int index,
    Dictionary<int, Color> cache)
  {
    // The cache is keyed by pixel index, so repeated indices skip conversion. A null color space
    // yields default(Color), which is cached too.
    if (cache.ContainsKey(index))
      return cache[index];
    float red = 0f;
    float green = 0f;
    float blue = 0f;
    Color color;
    if (colorSpace == null)
    {
      color = default(Color);
    }
    else
    {
      float[] components;
      float[] rgb;
      switch (colorSpace.ColorSpace)
      {
        // Gray passes the raw byte (0..255) unscaled, and its results are used without the ×255
        // applied in the CMYK branch.
        case ColorSpaceType.Gray:
          components = new float[] { data[index] };
          rgb = colorSpace.ToRGB(components);
          red = rgb[2];
          green = rgb[1];
          blue = rgb[0];
          break;
        case ColorSpaceType.RGB:
          components = new float[] { data[index * 3], data[index * 3 + 1], data[index * 3 + 2] };
          rgb = colorSpace.ToRGB(components);
          red = rgb[2];
          green = rgb[1];
          blue = rgb[0];
          break;
        case ColorSpaceType.CMYK:
        {
          int componentCount = 4;
          // An alternate space takes its input count from the function's Domain, which holds one
          // min/max pair per input. The index is rescaled, so with 3 inputs index 8 becomes 8*3/4
          // = 6.
          if (colorSpace is AlternateColorSpace)
          {
            PDFFunction function = (colorSpace as AlternateColorSpace).Function;
            componentCount = function.Domain.Length / 2;
            index = index * componentCount / 4;
          }
          if (componentCount != 3)
          {
            // If the four-byte group would run past the data, the last four bytes are used
            // instead. Every component is divided by 255 into 0..1.
            if (index * 4 + 3 < data.Length)
              components = new float[] { data[index * 4], data[index * 4 + 1], data[index * 4 + 2], data[index * 4 + 3] };
            else
              components = new float[] { data[data.Length - 4], data[data.Length - 3], data[data.Length - 2], data[data.Length - 1] };
            components[0] = components[0] / 255f;
            components[1] = components[1] / 255f;
            components[2] = components[2] / 255f;
            components[3] = components[3] / 255f;
          }
          else
          {
            // With three inputs, the fourth component is fixed at 1. Division by 255 happens only
            // if some component exceeds 1, so groups of only 0s and 1s are left as they are.
            if (index * 3 + 2 < data.Length)
              components = new float[] { data[index * 3], data[index * 3 + 1], data[index * 3 + 2], 1f };
            else
              components = new float[] { data[data.Length - 3], data[data.Length - 2], data[data.Length - 1], 1f };
            if (components[0] > 1f || components[1] > 1f || components[2] > 1f)
            {
              components[0] = components[0] / 255f;
              components[1] = components[1] / 255f;
              components[2] = components[2] / 255f;
            }
          }
          rgb = colorSpace.ToRGB(components);
          red = rgb[2] * 255f;
          green = rgb[1] * 255f;
          blue = rgb[0] * 255f;
          break;
        }
      }
      // The byte casts drop fractions, so 127.9 becomes 127. Alpha is always 255.
      color = Color.FromArgb(255, (int) (byte) red, (int) (byte) green, (int) (byte) blue);
    }
    cache[index] = color;
    return color;
  }

  private PdfArray ParseArray(string text)
  {
    PdfArray array = new PdfArray();
    // Repeated separators produce empty tokens, which are skipped. The first branch that matches
    // decides a token's type.
    string[] tokens = text.Split(new char[] { ' ', '\n' });
    foreach (string token in tokens)
    {
      if (token == "")
        continue;
      if (token.StartsWith(PdfNamedAction.b("", 0)))
      {
        array.Add(new PdfName(token.Substring(1)));
      }
      else if (token.StartsWith(PdfNamedAction.b("", 0)) && token.EndsWith(PdfNamedAction.b("", 0)))
      {
        array.Add(new PdfString(token.Substring(1, token.Length - 2)));
      }
      else if (char.IsNumber(token[0]))
      {
        array.Add(new PdfNumber(float.Parse(token, CultureInfo.InvariantCulture)));
      }
      else if (token.StartsWith(PdfNamedAction.b("", 0)) && token.EndsWith(PdfNamedAction.b("", 0)))
      {
        string hex = token.Substring(1, token.Length - 2);
        string decoded = "";
        // Hex digits are decoded in pairs. A trailing odd digit is dropped by the loop bound, so a
        // 5-digit body yields two characters.
        for (int i = 0; i <= hex.Length - 2; i += 2)
        {
          string pair = hex.Substring(i, 2);
          decoded = decoded + (char) long.Parse(pair, NumberStyles.HexNumber);
        }
        array.Add(new PdfString(decoded));
      }
    }
    return array;
  }
}
