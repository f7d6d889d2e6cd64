/*
 * Composites a source image with a backdrop using integer per-channel formulas, in two parallel
 * forms. The methods taking Bitmaps walk the target's rows, use ReadRow to unpack each source and
 * backdrop row into R, G, B, A ints, overwrite the backdrop row in place with the blended values
 * and pass it to WriteRow, which stores it into the target at the same row. The methods ending in
 * Rows take packed 32-bit pixels with alpha in the top byte and red, green and blue below it. They
 * read source and backdrop at their own offsets, write into result, and add each skip after every
 * row of width pixels. Most formulas divide a product of two 0..255 values by 255 as (x * 65793 +
 * 8388608) unsigned-shifted right by 24. The fields k1..k4 feed only the arithmetic methods and
 * GetColorCoefficients, and lookupTable feeds only LookupTableRows.
 */
using System.Drawing;

internal class ImageBlender
{
  /// <summary>
  /// Returned by GetBlendMode; GetColorCoefficients hands out k1..k4 only when this equals 6.
  /// </summary>
  private int blendMode;

  /// <summary>
  /// Weight of the product term in BlendColorImages and ApplyColorMatrixRows, which divide it by
  /// 255 before multiplying source by backdrop.
  /// </summary>
  private float k1;

  /// <summary>
  /// Weight on the source value in the same arithmetic sum.
  /// </summary>
  private float k2;

  /// <summary>
  /// Weight on the backdrop value in the same arithmetic sum.
  /// </summary>
  private float k3;

  /// <summary>
  /// Constant term of the arithmetic sum, multiplied by 255 before it is added.
  /// </summary>
  private float k4;

  /// <summary>
  /// LookupTableRows indexes this by source byte times 256 plus backdrop byte, so it must hold at
  /// least 65536 entries, one output per pair of channel values.
  /// </summary>
  internal byte[] lookupTable;

  /// <summary>
  /// Each color channel becomes (s*(255-da) + d*(255-sa) + s*d)/255, and alpha becomes sa + da -
  /// sa*da/255. Example with both alphas at 255: only s*d remains, so s=200 and d=100 give 20000,
  /// and (20000*65793 + 8388608) &gt;&gt; 24 is 78.
  /// </summary>
  public void BlendScreenImages(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    int top = 0;
    int bottom = top + target.Height;
    // 65793 is 0x10101. Multiplying by it, adding 8388608 (half of 1<<24) and shifting right by 24
    // rounds x/255 for x up to 255*255. The product can pass int.MaxValue and wrap in the default
    // unchecked context, so UnsignedShiftRight reads the bits back as unsigned.
    int scale = 65793;
    int round = 8388608;
    // Rows run from 0 to target.Height, and each row covers target.Width pixels starting at column
    // 0.
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      int length = width * 4;
      for (int i = 0; i < length; )
      {
        // Both alpha complements come from index i+3 before any value of this pixel is written, so
        // all four steps use the original alphas.
        int invBackdropA = 255 - backdropRow[i + 3];
        int invSourceA = 255 - sourceRow[i + 3];
        backdropRow[i] = UnsignedShiftRight((sourceRow[i] * invBackdropA + backdropRow[i] * invSourceA + sourceRow[i] * backdropRow[i]) * scale + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight((sourceRow[i] * invBackdropA + backdropRow[i] * invSourceA + sourceRow[i] * backdropRow[i]) * scale + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight((sourceRow[i] * invBackdropA + backdropRow[i] * invSourceA + sourceRow[i] * backdropRow[i]) * scale + round, 24);
        i++;
        // Alpha uses sa + da - sa*da/255. With sa = da = 128, the product 16384 rounds to 64,
        // which gives 192.
        backdropRow[i] = sourceRow[i] + backdropRow[i] - UnsignedShiftRight(backdropRow[i] * sourceRow[i] * scale + round, 24);
        i++;
      }
      // The target receives the rewritten backdrop row; the source and backdrop bitmaps are only
      // read.
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Packed-pixel form of the BlendScreenImages formula: each color is (s*(255-da) + d*(255-sa) +
  /// s*d)/255, and alpha is sa + da - sa*da/255.
  /// </summary>
  public void BlendMultiplyRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      // The loop is bounded by result's position, and source and backdrop advance with it one
      // pixel at a time. Each array must hold every index these offsets reach, or the indexing
      // throws IndexOutOfRangeException.
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        // UnsignedShiftRight gives 0..255 for the top byte. A plain >> 24 would give a negative
        // number whenever alpha is 128 or more.
        int srcA = UnsignedShiftRight(src, 24);
        int dstA = UnsignedShiftRight(dst, 24);
        int srcR = src >> 16 & 255;
        int dstR = dst >> 16 & 255;
        int srcG = src >> 8 & 255;
        int dstG = dst >> 8 & 255;
        int srcB = src & 255;
        int dstB = dst & 255;
        int invDstA = 255 - dstA;
        int invSrcA = 255 - srcA;
        // Masking the rounded sum with 0xFF000000 keeps only the quotient byte in bits 24..31.
        // Shifting that by 8 or 16 drops it straight into the red or green position. Blue shifts
        // the whole sum by 24. Alpha is built as a plain number and then moved up by << 24, which
        // binds looser than the + and -.
        result[resultOffset++] = UnsignedShiftRight((srcR * invDstA + dstR * invSrcA + srcR * dstR) * scale + round & 4278190080L, 8) | UnsignedShiftRight((srcG * invDstA + dstG * invSrcA + srcG * dstG) * scale + round & 4278190080L, 16) | UnsignedShiftRight((srcB * invDstA + dstB * invSrcA + srcB * dstB) * scale + round, 24) | srcA + dstA - UnsignedShiftRight(srcA * dstA * scale + round, 24) << 24;
      }
      // The skips are added once per row. Result's offset has already moved by width in the inner
      // loop, so a skip of stride minus width steps over row padding, and a skip of zero reads
      // tightly packed rows.
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// Applies s + d - s*d/255 to all four values, alpha included, without weighting any color by an
  /// alpha. Example: s = d = 128 gives 16384, which rounds to 64, so the result is 192.
  /// </summary>
  public void BlendScreenUnpremultiplied(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    int top = 0;
    int bottom = top + target.Height;
    int scale = 65793;
    int round = 8388608;
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      int length = width * 4;
      for (int i = 0; i < length; )
      {
        int sourceValue = sourceRow[i];
        int backdropValue = backdropRow[i];
        backdropRow[i] = sourceValue + backdropValue - UnsignedShiftRight(backdropValue * sourceValue * scale + round, 24);
        i++;
        sourceValue = sourceRow[i];
        backdropValue = backdropRow[i];
        backdropRow[i] = sourceValue + backdropValue - UnsignedShiftRight(backdropValue * sourceValue * scale + round, 24);
        i++;
        sourceValue = sourceRow[i];
        backdropValue = backdropRow[i];
        backdropRow[i] = sourceValue + backdropValue - UnsignedShiftRight(backdropValue * sourceValue * scale + round, 24);
        i++;
        sourceValue = sourceRow[i];
        backdropValue = backdropRow[i];
        backdropRow[i] = sourceValue + backdropValue - UnsignedShiftRight(backdropValue * sourceValue * scale + round, 24);
        i++;
      }
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Packed form of BlendScreenUnpremultiplied: every byte, alpha included, becomes s + d -
  /// s*d/255.
  /// </summary>
  public void BlendScreenRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        int srcA = UnsignedShiftRight(src, 24);
        int dstA = UnsignedShiftRight(dst, 24);
        int srcR = src >> 16 & 255;
        int dstR = dst >> 16 & 255;
        int srcG = src >> 8 & 255;
        int dstG = dst >> 8 & 255;
        int srcB = src & 255;
        int dstB = dst & 255;
        // Shifts bind looser than + and -, so each byte's whole sum is shifted into place before
        // the ORs join the bytes.
        result[resultOffset++] = srcR + dstR - UnsignedShiftRight(srcR * dstR * scale + round, 24) << 16 | srcG + dstG - UnsignedShiftRight(srcG * dstG * scale + round, 24) << 8 | srcB + dstB - UnsignedShiftRight(srcB * dstB * scale + round, 24) | srcA + dstA - UnsignedShiftRight(srcA * dstA * scale + round, 24) << 24;
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// Each color takes the smaller of s*(255-da)/255 + d and d*(255-sa)/255 + s, capped at 255, and
  /// alpha uses sa + da - sa*da/255. With both pixels opaque the factors are zero, so the
  /// candidates are d and s, and s=90, d=60 yields 60.
  /// </summary>
  public void BlendLightenImages(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    int top = 0;
    int bottom = top + target.Height;
    int scale = 65793;
    int round = 8388608;
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      int length = width * 4;
      for (int i = 0; i < length; )
      {
        int invBackdropA = 255 - backdropRow[i + 3];
        int invSourceA = 255 - sourceRow[i + 3];
        int first = UnsignedShiftRight(invBackdropA * sourceRow[i] * scale + round, 24) + backdropRow[i];
        int second = UnsignedShiftRight(invSourceA * backdropRow[i] * scale + round, 24) + sourceRow[i];
        // The ternary picks the smaller candidate. Math.Min then caps it at 255 so that
        // Color.FromArgb in WriteRow accepts it.
        backdropRow[i] = System.Math.Min(first <= second ? first : second, 255);
        i++;
        first = UnsignedShiftRight(invBackdropA * sourceRow[i] * scale + round, 24) + backdropRow[i];
        second = UnsignedShiftRight(invSourceA * backdropRow[i] * scale + round, 24) + sourceRow[i];
        backdropRow[i] = System.Math.Min(first <= second ? first : second, 255);
        i++;
        first = UnsignedShiftRight(invBackdropA * sourceRow[i] * scale + round, 24) + backdropRow[i];
        second = UnsignedShiftRight(invSourceA * backdropRow[i] * scale + round, 24) + sourceRow[i];
        backdropRow[i] = System.Math.Min(first <= second ? first : second, 255);
        i++;
        backdropRow[i] = sourceRow[i] + backdropRow[i] - UnsignedShiftRight(backdropRow[i] * sourceRow[i] * scale + round, 24);
        i++;
      }
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Packed form of the BlendLightenImages rule: each color is the smaller of s*(255-da)/255 + d
  /// and d*(255-sa)/255 + s, and alpha is sa + da - sa*da/255.
  /// </summary>
  public void BlendOverRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        int srcChannel = UnsignedShiftRight(src, 24);
        int dstChannel = UnsignedShiftRight(dst, 24);
        // The alpha complements are multiplied by 65793 once here, so each channel step below
        // needs only one multiply before the rounding term is added.
        int invDstA = (255 - dstChannel) * scale;
        int invSrcA = (255 - srcChannel) * scale;
        int alpha = srcChannel + dstChannel - UnsignedShiftRight(srcChannel * dstChannel * scale + round, 24);
        // srcChannel and dstChannel are reused: after alpha they hold red, then green, then blue.
        srcChannel = src >> 16 & 255;
        dstChannel = dst >> 16 & 255;
        int red = UnsignedShiftRight(invDstA * srcChannel + round, 24) + dstChannel;
        int other = UnsignedShiftRight(invSrcA * dstChannel + round, 24) + srcChannel;
        if (red > other)
          red = other;
        srcChannel = src >> 8 & 255;
        dstChannel = dst >> 8 & 255;
        int green = UnsignedShiftRight(invDstA * srcChannel + round, 24) + dstChannel;
        other = UnsignedShiftRight(invSrcA * dstChannel + round, 24) + srcChannel;
        if (green > other)
          green = other;
        srcChannel = src & 255;
        dstChannel = dst & 255;
        int blue = UnsignedShiftRight(invDstA * srcChannel + round, 24) + dstChannel;
        other = UnsignedShiftRight(invSrcA * dstChannel + round, 24) + srcChannel;
        if (blue > other)
          blue = other;
        // Each value keeps only its low byte before packing, so a value above 255 cannot spread
        // into a neighbouring channel's bits.
        alpha &= 255;
        red &= 255;
        green &= 255;
        blue &= 255;
        result[resultOffset++] = alpha << 24 | red << 16 | green << 8 | blue;
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// Uses the same two candidates as BlendLightenImages, but the ternary keeps the larger one
  /// before Math.Min caps it at 255. With opaque pixels, s=90 and d=60 yield 90.
  /// </summary>
  public void BlendDarkenImages(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    int top = 0;
    int bottom = top + target.Height;
    int scale = 65793;
    int round = 8388608;
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      int length = width * 4;
      for (int i = 0; i < length; )
      {
        int invBackdropA = 255 - backdropRow[i + 3];
        int invSourceA = 255 - sourceRow[i + 3];
        int first = UnsignedShiftRight(invBackdropA * sourceRow[i] * scale + round, 24) + backdropRow[i];
        int second = UnsignedShiftRight(invSourceA * backdropRow[i] * scale + round, 24) + sourceRow[i];
        backdropRow[i] = System.Math.Min(first <= second ? second : first, 255);
        i++;
        first = UnsignedShiftRight(invBackdropA * sourceRow[i] * scale + round, 24) + backdropRow[i];
        second = UnsignedShiftRight(invSourceA * backdropRow[i] * scale + round, 24) + sourceRow[i];
        backdropRow[i] = System.Math.Min(first <= second ? second : first, 255);
        i++;
        first = UnsignedShiftRight(invBackdropA * sourceRow[i] * scale + round, 24) + backdropRow[i];
        second = UnsignedShiftRight(invSourceA * backdropRow[i] * scale + round, 24) + sourceRow[i];
        backdropRow[i] = System.Math.Min(first <= second ? second : first, 255);
        i++;
        backdropRow[i] = sourceRow[i] + backdropRow[i] - UnsignedShiftRight(backdropRow[i] * sourceRow[i] * scale + round, 24);
        i++;
      }
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Same as BlendOverRows, except each color keeps the larger of its two candidates.
  /// </summary>
  public void BlendSourceOverRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        int srcChannel = UnsignedShiftRight(src, 24);
        int dstChannel = UnsignedShiftRight(dst, 24);
        int invDstA = (255 - dstChannel) * scale;
        int invSrcA = (255 - srcChannel) * scale;
        int alpha = srcChannel + dstChannel - UnsignedShiftRight(srcChannel * dstChannel * scale + round, 24);
        srcChannel = src >> 16 & 255;
        dstChannel = dst >> 16 & 255;
        int red = UnsignedShiftRight(invDstA * srcChannel + round, 24) + dstChannel;
        int other = UnsignedShiftRight(invSrcA * dstChannel + round, 24) + srcChannel;
        if (red < other)
          red = other;
        srcChannel = src >> 8 & 255;
        dstChannel = dst >> 8 & 255;
        int green = UnsignedShiftRight(invDstA * srcChannel + round, 24) + dstChannel;
        other = UnsignedShiftRight(invSrcA * dstChannel + round, 24) + srcChannel;
        if (green < other)
          green = other;
        srcChannel = src & 255;
        dstChannel = dst & 255;
        int blue = UnsignedShiftRight(invDstA * srcChannel + round, 24) + dstChannel;
        other = UnsignedShiftRight(invSrcA * dstChannel + round, 24) + srcChannel;
        if (blue < other)
          blue = other;
        alpha &= 255;
        red &= 255;
        green &= 255;
        blue &= 255;
        result[resultOffset++] = alpha << 24 | red << 16 | green << 8 | blue;
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  public int GetBlendMode()
  {
    return blendMode;
  }

  /// <summary>
  /// Returns a new array, so changing it does not change the fields. Any blendMode other than 6
  /// gives null.
  /// </summary>
  public float[] GetColorCoefficients()
  {
    if (blendMode != 6)
      return null;
    return new float[] { k1, k2, k3, k4 };
  }

  /// <summary>
  /// Casting to uint first makes the shift fill with zeros. For the int whose bits are 0xFF000000
  /// this returns 255, where &gt;&gt; 24 would give -1.
  /// </summary>
  private static int UnsignedShiftRight(int value, int bits)
  {
    return unchecked((int) ((uint) value >> bits));
  }

  /// <summary>
  /// Only the low 32 bits of the long survive the cast to uint. Callers reach this overload when a
  /// long mask such as 0xFF000000L widens the expression, and they get that masked byte shifted
  /// down.
  /// </summary>
  private static int UnsignedShiftRight(long value, int bits)
  {
    return unchecked((int) ((uint) value >> bits));
  }

  /// <summary>
  /// Returns width*4 ints in R, G, B, A order per pixel, each 0..255. GetPixel throws if x+width or
  /// y falls outside the bitmap, so source and backdrop must be at least as large as the target.
  /// </summary>
  private int[] ReadRow(Bitmap bitmap, int x, int y, int width)
  {
    int[] row = new int[width * 4];
    for (int i = 0; i < width * 4; i += 4)
    {
      // i/4 turns the value index into the pixel column, so every pixel costs one GetPixel call.
      Color pixel = bitmap.GetPixel(x + i / 4, y);
      row[i] = pixel.R;
      row[i + 1] = pixel.G;
      row[i + 2] = pixel.B;
      row[i + 3] = pixel.A;
    }
    return row;
  }

  /// <summary>
  /// Color.FromArgb throws if any row value is outside 0..255, so each blend must keep its results
  /// in that range. The row is read in the same R, G, B, A order ReadRow writes.
  /// </summary>
  private void WriteRow(ref Bitmap bitmap, int x, int y, int width, int[] row)
  {
    for (int i = 0; i < width * 4; i += 4)
    {
      // FromArgb takes alpha first, so the fourth row value comes first.
      Color pixel = Color.FromArgb(row[i + 3], row[i], row[i + 1], row[i + 2]);
      bitmap.SetPixel(x + i / 4, y, pixel);
    }
  }

  /// <summary>
  /// All four values, alpha included, become s + d*(255-sa)/255, with one factor per pixel from the
  /// source alpha. Example: sa = 128 and d = 200 give 200*127 = 25400, which rounds to 100, and s
  /// is added to that.
  /// </summary>
  public void BlendDifferenceImages(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    int top = 0;
    int bottom = top + target.Height;
    int scale = 65793;
    int round = 8388608;
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      int length = width * 4;
      for (int i = 0; i < length; )
      {
        int factor = (255 - sourceRow[i + 3]) * scale;
        backdropRow[i] = sourceRow[i] + UnsignedShiftRight(backdropRow[i] * factor + round, 24);
        i++;
        backdropRow[i] = sourceRow[i] + UnsignedShiftRight(backdropRow[i] * factor + round, 24);
        i++;
        backdropRow[i] = sourceRow[i] + UnsignedShiftRight(backdropRow[i] * factor + round, 24);
        i++;
        backdropRow[i] = sourceRow[i] + UnsignedShiftRight(backdropRow[i] * factor + round, 24);
        i++;
      }
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Colors follow the same s + d*(255-sa)/255 rule as BlendDifferenceImages. Source and backdrop
  /// have separate indexes that stay equal.
  /// </summary>
  public void BlendMultiplyImages(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    int top = 0;
    int bottom = top + target.Height;
    int scale = 65793;
    int round = 8388608;
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      int sourceIndex = 0;
      int backdropIndex = 0;
      int length = width * 4;
      while (sourceIndex < length)
      {
        // One factor is computed per pixel and used for the next three values. Both indexes then
        // move past the fourth value without writing it, so that value keeps the backdrop's own
        // data.
        int factor = (255 - sourceRow[sourceIndex + 3]) * scale;
        backdropRow[backdropIndex] = sourceRow[sourceIndex] + UnsignedShiftRight(backdropRow[backdropIndex] * factor + round, 24);
        sourceIndex++;
        backdropIndex++;
        backdropRow[backdropIndex] = sourceRow[sourceIndex] + UnsignedShiftRight(backdropRow[backdropIndex] * factor + round, 24);
        sourceIndex++;
        backdropIndex++;
        backdropRow[backdropIndex] = sourceRow[sourceIndex] + UnsignedShiftRight(backdropRow[backdropIndex] * factor + round, 24);
        // Stepping both by 2 here keeps them in step with the pixel boundary.
        sourceIndex += 2;
        backdropIndex += 2;
      }
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Packed form of s + d*(255-sa)/255 on all four bytes. Each term is kept as a long and aligned
  /// to its channel's bits before the terms are cast back to int and ORed.
  /// </summary>
  public void BlendAdditiveRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        int factor = (255 - UnsignedShiftRight(src, 24)) * scale;
        // src & 4278190080L is a long, so the source alpha stays positive and in place. The masked
        // backdrop term already sits in bits 24..31, so the two add without any shift.
        long alpha = (src & 4278190080L) + (UnsignedShiftRight(dst, 24) * factor + round & 4278190080L);
        long red = (src & 16711680) + UnsignedShiftRight((dst >> 16 & 255) * factor + round & 4278190080L, 8);
        long green = (src & 65280) + UnsignedShiftRight((dst >> 8 & 255) * factor + round & 4278190080L, 16);
        long blue = (src & 255) + UnsignedShiftRight((dst & 255) * factor + round, 24);
        // Each unchecked cast keeps the low 32 bits of its long, which puts the alpha byte back
        // into the int's top bits.
        result[resultOffset++] = unchecked((int) alpha) | unchecked((int) red) | unchecked((int) green) | unchecked((int) blue);
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// Same color rule as BlendAdditiveRows, s + d*(255-sa)/255, but only the red, green and blue
  /// bytes are built; no term contributes to bits 24..31.
  /// </summary>
  public void BlendDifferenceRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        int factor = (255 - UnsignedShiftRight(src, 24)) * scale;
        result[resultOffset++] = (src & 16711680) + UnsignedShiftRight((dst >> 16 & 255) * factor + round & 4278190080L, 8) | (src & 65280) + UnsignedShiftRight((dst >> 8 & 255) * factor + round & 4278190080L, 16) | (src & 255) + UnsignedShiftRight((dst & 255) * factor + round, 24);
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// Colors become (s*sa + d*(255-sa))/255, so the source color is weighted by its own alpha. Alpha
  /// becomes sa + da*(255-sa)/255. Example: sa = 255 makes dstFactor zero, so each color returns s
  /// and alpha stays 255.
  /// </summary>
  public void BlendExclusionRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        int srcFactor = UnsignedShiftRight(src, 24) * scale;
        int dstFactor = (255 - UnsignedShiftRight(src, 24)) * scale;
        // Alpha adds the source's top byte, already in place, to the backdrop alpha times
        // dstFactor before masking. Each color adds both weighted products before a single
        // rounding, so each channel is divided by 255 only once.
        result[resultOffset++] = unchecked((int) ((src & 4278190080L) + UnsignedShiftRight(dst, 24) * dstFactor + round & 4278190080L)) | UnsignedShiftRight((src >> 16 & 255) * srcFactor + (dst >> 16 & 255) * dstFactor + round & 4278190080L, 8) | UnsignedShiftRight((src >> 8 & 255) * srcFactor + (dst >> 8 & 255) * dstFactor + round & 4278190080L, 16) | UnsignedShiftRight((src & 255) * srcFactor + (dst & 255) * dstFactor + round, 24);
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// Every value, alpha included, becomes s*da/255, so the backdrop contributes only its alpha.
  /// Example: s = 255 and da = 128 give 128.
  /// </summary>
  public void BlendLuminosityImages(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    int top = 0;
    int bottom = top + target.Height;
    int scale = 65793;
    int round = 8388608;
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      int length = width * 4;
      for (int i = 0; i < length; )
      {
        int factor = backdropRow[i + 3] * scale;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * factor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * factor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * factor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * factor + round, 24);
        i++;
      }
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Packed form of s*da/255 on all four bytes; the backdrop's colors are never read. With da =
  /// 128, a red of 255 gives 32640*65793 + 8388608 = 2155872128, which is past int.MaxValue. The
  /// uint view masks it to 0x80000000, and &gt;&gt; 8 leaves red at 128.
  /// </summary>
  public void BlendMinRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        // The backdrop offset advances here although only its top byte is used, which keeps it in
        // step with the source and result offsets.
        int factor = UnsignedShiftRight(backdrop[backdropOffset++], 24) * scale;
        int src = source[sourceOffset++];
        result[resultOffset++] = unchecked((int) (UnsignedShiftRight(src, 24) * factor + round & 4278190080L)) | UnsignedShiftRight((src >> 16 & 255) * factor + round & 4278190080L, 8) | UnsignedShiftRight((src >> 8 & 255) * factor + round & 4278190080L, 16) | UnsignedShiftRight((src & 255) * factor + round, 24);
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// Every value becomes s*(255-da)/255. For example, da = 0 returns s unchanged and da = 255
  /// returns 0.
  /// </summary>
  public void BlendMaxImages(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    int top = 0;
    int bottom = top + target.Height;
    int scale = 65793;
    int round = 8388608;
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      int length = width * 4;
      for (int i = 0; i < length; )
      {
        int factor = (255 - backdropRow[i + 3]) * scale;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * factor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * factor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * factor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * factor + round, 24);
        i++;
      }
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Packed form of s*(255-da)/255 on all four bytes: the same as BlendMinRows but with the
  /// complement of the backdrop alpha.
  /// </summary>
  public void BlendSubtractRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int factor = (255 - UnsignedShiftRight(backdrop[backdropOffset++], 24)) * scale;
        int src = source[sourceOffset++];
        result[resultOffset++] = unchecked((int) (UnsignedShiftRight(src, 24) * factor + round & 4278190080L)) | UnsignedShiftRight((src >> 16 & 255) * factor + round & 4278190080L, 8) | UnsignedShiftRight((src >> 8 & 255) * factor + round & 4278190080L, 16) | UnsignedShiftRight((src & 255) * factor + round, 24);
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// Colors become (s*da + d*(255-sa))/255, with both weights taken from the alphas. The fourth
  /// value is never written, so the target keeps the backdrop alpha.
  /// </summary>
  public void BlendOverImages(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    int top = 0;
    int bottom = top + target.Height;
    int scale = 65793;
    int round = 8388608;
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      int length = width * 4;
      for (int i = 0; i < length; )
      {
        int sourceFactor = backdropRow[i + 3] * scale;
        int backdropFactor = (255 - sourceRow[i + 3]) * scale;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * sourceFactor + backdropRow[i] * backdropFactor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * sourceFactor + backdropRow[i] * backdropFactor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * sourceFactor + backdropRow[i] * backdropFactor + round, 24);
        // Adding 2 steps over index i+3 and lands on the next pixel's red.
        i += 2;
      }
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Packed counterpart of BlendOverImages: alpha is copied from the backdrop's top byte, and each
  /// color is (s*da + d*(255-sa))/255.
  /// </summary>
  public void BlendXorRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        int srcFactor = UnsignedShiftRight(dst, 24) * scale;
        int dstFactor = (255 - UnsignedShiftRight(src, 24)) * scale;
        result[resultOffset++] = unchecked((int) (dst & 4278190080L)) | UnsignedShiftRight((src >> 16 & 255) * srcFactor + (dst >> 16 & 255) * dstFactor + round & 4278190080L, 8) | UnsignedShiftRight((src >> 8 & 255) * srcFactor + (dst >> 8 & 255) * dstFactor + round & 4278190080L, 16) | UnsignedShiftRight((src & 255) * srcFactor + (dst & 255) * dstFactor + round, 24);
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// All four values become (s*(255-da) + d*(255-sa))/255, so each side is weighted by the other's
  /// transparency. Where both pixels are opaque, every value becomes 0.
  /// </summary>
  public void BlendInvertImages(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    int top = 0;
    int bottom = top + target.Height;
    int scale = 65793;
    int round = 8388608;
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      int length = width * 4;
      for (int i = 0; i < length; )
      {
        int sourceFactor = (255 - backdropRow[i + 3]) * scale;
        int backdropFactor = (255 - sourceRow[i + 3]) * scale;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * sourceFactor + backdropRow[i] * backdropFactor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * sourceFactor + backdropRow[i] * backdropFactor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * sourceFactor + backdropRow[i] * backdropFactor + round, 24);
        i++;
        backdropRow[i] = UnsignedShiftRight(sourceRow[i] * sourceFactor + backdropRow[i] * backdropFactor + round, 24);
        i++;
      }
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Packed form of the BlendInvertImages rule applied to all four bytes, alpha included.
  /// </summary>
  public void BlendHardLightRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    int scale = 65793;
    int round = 8388608;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        int srcFactor = (255 - UnsignedShiftRight(dst, 24)) * scale;
        int dstFactor = (255 - UnsignedShiftRight(src, 24)) * scale;
        // The alpha term is masked but not shifted, because its quotient already sits in bits
        // 24..31.
        result[resultOffset++] = unchecked((int) (UnsignedShiftRight(src, 24) * srcFactor + UnsignedShiftRight(dst, 24) * dstFactor + round & 4278190080L)) | UnsignedShiftRight((src >> 16 & 255) * srcFactor + (dst >> 16 & 255) * dstFactor + round & 4278190080L, 8) | UnsignedShiftRight((src >> 8 & 255) * srcFactor + (dst >> 8 & 255) * dstFactor + round & 4278190080L, 16) | UnsignedShiftRight((src & 255) * srcFactor + (dst & 255) * dstFactor + round, 24);
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// Each of the four values becomes k1*s*d/255 + k2*s + k3*d + 255*k4, rounded and clamped to
  /// 0..255 on its own. Example with k2 = k3 = 0.5 and k1 = k4 = 0: s = 100 and d = 51 give 50 +
  /// 25.5 + 0.5 = 76.
  /// </summary>
  public void BlendColorImages(Bitmap source, Bitmap backdrop, Bitmap target)
  {
    int[] sourceRow = null;
    int[] backdropRow = null;
    int left = 0;
    int width = target.Width;
    // With channelsPerGroup at 1 the inner loop runs no times and maxValue stays 0, so the final
    // assignment stores each clamped value unchanged.
    int channelsPerGroup = 1;
    int top = 0;
    int bottom = top + target.Height;
    float productFactor = k1 / 255f;
    // The 0.5 makes the later (int) cast, which truncates toward zero, round non-negative sums to
    // the nearest integer.
    float offset = k4 * 255f + 0.5f;
    for (int y = top; y < bottom; y++)
    {
      sourceRow = ReadRow(source, left, y, width);
      backdropRow = ReadRow(backdrop, left, y, width);
      // i steps one value at a time, so alpha goes through the same rule as the colors.
      for (int i = 0; i < sourceRow.Length; i++)
      {
        int maxValue = 0;
        int value;
        for (int n = 1; n < channelsPerGroup; n++)
        {
          value = (int) (productFactor * sourceRow[i] * backdropRow[i] + k2 * sourceRow[i] + k3 * backdropRow[i] + offset);
          // Any bit set above the low byte marks a value outside 0..255. A set sign bit means the
          // value is negative and clamps to 0; otherwise it clamps to 255. So 300 becomes 255 and
          // -5 becomes 0.
          if ((value & 4294967040L) != 0L)
            value = (value & 2147483648L) == 0L ? 255 : 0;
          if (value > maxValue)
            maxValue = value;
          backdropRow[i] = value;
          i++;
        }
        value = (int) (productFactor * sourceRow[i] * backdropRow[i] + k2 * sourceRow[i] + k3 * backdropRow[i] + offset);
        if ((value & 4294967040L) != 0L)
          value = (value & 2147483648L) == 0L ? 255 : 0;
        backdropRow[i] = value <= maxValue ? maxValue : value;
      }
      WriteRow(ref target, left, y, width, backdropRow);
    }
  }

  /// <summary>
  /// Here k1..k4 are scaled for raw 0..255 channel values as in BlendColorImages: k1 is divided
  /// by 255, and k4 is multiplied by 255 with 0.5 added for rounding.
  /// </summary>
  public void ApplyColorMatrixRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    float productFactor = k1 / 255f;
    float offset = k4 * 255f + 0.5f;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        // Alpha goes through the same weighted sum as the colors, using the two alpha bytes.
        int alpha = (int) (UnsignedShiftRight(src, 24) * UnsignedShiftRight(dst, 24) * productFactor + UnsignedShiftRight(src, 24) * k2 + UnsignedShiftRight(dst, 24) * k3 + offset);
        if ((alpha & 4294967040L) != 0L)
          alpha = (alpha & 2147483648L) == 0L ? 255 : 0;
        int red = (int) ((src >> 16 & 255) * (dst >> 16 & 255) * productFactor + (src >> 16 & 255) * k2 + (dst >> 16 & 255) * k3 + offset);
        if ((red & 4294967040L) != 0L)
          red = (red & 2147483648L) == 0L ? 255 : 0;
        // After each color is clamped, alpha is raised to at least that color, so no color byte
        // ends up above the alpha byte.
        if (alpha < red)
          alpha = red;
        int green = (int) ((src >> 8 & 255) * (dst >> 8 & 255) * productFactor + (src >> 8 & 255) * k2 + (dst >> 8 & 255) * k3 + offset);
        if ((green & 4294967040L) != 0L)
          green = (green & 2147483648L) == 0L ? 255 : 0;
        if (alpha < green)
          alpha = green;
        int blue = (int) ((src & 255) * (dst & 255) * productFactor + (src & 255) * k2 + (dst & 255) * k3 + offset);
        if ((blue & 4294967040L) != 0L)
          blue = (blue & 2147483648L) == 0L ? 255 : 0;
        if (alpha < blue)
          alpha = blue;
        // All four values are already within 0..255, so the shifted bytes do not overlap when
        // ORed.
        result[resultOffset++] = alpha << 24 | red << 16 | green << 8 | blue;
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }

  /// <summary>
  /// Each output byte is lookupTable[s*256 + d] for the matching source and backdrop bytes, and
  /// alpha is then raised to the largest of the three colors. Example: source red 0x12 and backdrop
  /// red 0x34 read entry 0x1234, which is 4660.
  /// </summary>
  public void LookupTableRows(int width, int height, int[] source, int sourceSkip, int sourceOffset, int[] backdrop, int backdropSkip, int backdropOffset, int[] result, int resultSkip, int resultOffset)
  {
    byte[] table = lookupTable;
    for (int row = 0; row < height; row++)
    {
      for (int end = resultOffset + width; resultOffset < end; )
      {
        int src = source[sourceOffset++];
        int dst = backdrop[backdropOffset++];
        // src >> 16 is arithmetic, so sign bits may fill the upper half, but the 0xFF00 mask keeps
        // only the source alpha, moved to bits 8..15, while the backdrop byte fills bits 0..7. The
        // red, green and blue lines shift the source by 8, 0 and -8 (a left shift) to place their
        // byte the same way.
        int alpha = 255 & table[src >> 16 & 65280 | UnsignedShiftRight(dst, 24)];
        int red = 255 & table[src >> 8 & 65280 | dst >> 16 & 255];
        int green = 255 & table[src & 65280 | dst >> 8 & 255];
        int blue = 255 & table[src << 8 & 65280 | dst & 255];
        // Alpha ends as the largest of the looked-up alpha, red, green and blue.
        if (red > alpha)
          alpha = red;
        if (green > alpha)
          alpha = green;
        if (blue > alpha)
          alpha = blue;
        result[resultOffset++] = alpha << 24 | red << 16 | green << 8 | blue;
      }
      sourceOffset += sourceSkip;
      backdropOffset += backdropSkip;
      resultOffset += resultSkip;
    }
  }
}
