/*
 * Smooths a bitmap with a weighted blur that can run along rows, along columns or both, and
 * separately fades the alpha of a bitmap's non-empty pixel range. The constructor and the Radius
 * setter build a symmetric integer kernel plus a table of precomputed weight-times-channel
 * products. Blur reads the image into per-channel int arrays, runs the chosen passes and writes
 * the averaged channels back. BlurBounded shares only the buffer handling and does no convolution.
 */
using System.Drawing;
using LanvoDex.General.Paper.Svg.FilterEffects;

internal class BlurFilter
{
    /// <summary>
    /// Sum of all kernel weights; every weighted sum is divided by it, so each result stays within
    /// 0..255 and fits a byte.
    /// </summary>
    private int kernelSum;
    /// <summary>
    /// multiplyTable[k, v] holds kernel[k] * v for v in 0..255, so the blur loops look products up
    /// instead of multiplying; every channel value used as an index must stay in that range.
    /// </summary>
    private int[,] multiplyTable;
    /// <summary>
    /// Half-width of the kernel; the kernel has 2 * radius + 1 taps.
    /// </summary>
    private int kernelRadius;
    private FilterEffectsType effectsType;
    private int[] kernel;

    public BlurFilter(int radius, FilterEffectsType filterType)
    {
        kernelRadius = radius;
        effectsType = filterType;
        BuildKernel();
    }

    /// <summary>
    /// Both shorter constructors blur in both directions; the parameterless one uses radius 1,
    /// whose kernel is 1, 4, 1 with sum 6.
    /// </summary>
    public BlurFilter(int radius) : this(radius, FilterEffectsType.Both) { }
    public BlurFilter() : this(1, FilterEffectsType.Both) { }

    /// <summary>
    /// Weights rise quadratically toward the centre: tap i left of centre gets (i + 1)^2, mirrored
    /// on the right, and the centre gets (radius + 1)^2. For radius 2 this gives 1, 4, 9, 4, 1 with
    /// sum 19. Radius 0 gives the single weight 1, so Blur returns an unchanged copy; a negative
    /// radius makes a negative array size and fails here.
    /// </summary>
    private void BuildKernel()
    {
        int left = 0, right = 0, value = 0, level = 0;
        int size, step;

        kernelSum = 0;
        size = kernelRadius * 2 + 1;
        kernel = new int[size];
        multiplyTable = new int[size, 256];
        step = 1;

        // Each step fills the pair of taps at the same distance from the centre; both get the same
        // weight, so both table rows hold the same products.
        for (; step <= kernelRadius;)
        {
            left = kernelRadius - step;
            right = kernelRadius + step;
            kernel[left] = (left + 1) * (left + 1);
            kernel[right] = (left + 1) * (left + 1);
            kernelSum += kernel[right] + kernel[left];
            value = 0;
            for (; value < 256;)
            {
                multiplyTable[left, value] = multiplyTable[right, value] = kernel[right] * value;
                value++;
            }
            step++;
        }

        // The centre tap is set after the loop because the loop covers only distances 1..radius.
        kernel[kernelRadius] = (kernelRadius + 1) * (kernelRadius + 1);
        kernelSum += kernel[kernelRadius];

        level = 0;
        for (; level < 256;)
        {
            multiplyTable[kernelRadius, level] = kernel[kernelRadius] * level;
            level++;
        }
    }

    public FilterEffectsType FilterType { get { return effectsType; } set { effectsType = value; } }
    /// <summary>
    /// Changing the radius must rebuild the kernel and table, or Blur would loop over a stale
    /// kernel size; FilterType needs no rebuild.
    /// </summary>
    public int Radius { get { return kernelRadius; } set { kernelRadius = value; BuildKernel(); } }

    /// <summary>
    /// Returns a new bitmap of the same size built from a copy of the image, leaving the passed
    /// image as it was.
    /// </summary>
    public Bitmap Blur(Image image)
    {
        Bitmap result;

        using (BitmapBuffer source = new BitmapBuffer(new Bitmap(image)))
        {
            using (BitmapBuffer target = new BitmapBuffer(new Bitmap(image.Width, image.Height)))
            {
                byte[] sourceData = source.Data;
                byte[] targetData = target.Data;
                int width = source.Width;
                int height = source.Height;
                int count = width * height;
                int[] blue = new int[count];
                int[] rowBlue = new int[count];
                int[] green = new int[count];
                int[] rowGreen = new int[count];
                int[] red = new int[count];
                int[] rowRed = new int[count];
                int[] alpha = new int[count];
                int[] rowAlpha = new int[count];
                int offset = 0;

                // Data is read as four bytes per pixel in blue, green, red, alpha order with rows
                // packed back to back, and every index in this method assumes that layout.
                for (int index = 0; index < count; index++)
                {
                    blue[index] = sourceData[offset++];
                    green[index] = sourceData[offset++];
                    red[index] = sourceData[offset++];
                    alpha[index] = sourceData[offset++];
                }

                int rowStart = 0;
                int position = 0;

                // The horizontal pass runs for every type except Vertical; its results go into the
                // row arrays so a following vertical pass can reuse them.
                if (effectsType != FilterEffectsType.Vertical)
                {
                    for (int index = 0; index < count; index++)
                    {
                        // rowStart is the first pixel index of the current row; it advances each
                        // time index reaches a multiple of width.
                        if (index > 0 && index % width == 0)
                        {
                            rowStart += width;
                        }

                        int sumBlue = 0, sumGreen = 0, sumRed = 0, sumAlpha = 0;
                        int column = index - kernelRadius;
                        for (int k = 0; k < kernel.Length; k++)
                        {
                            int sample;
                            // Taps past either end of the row repeat the edge pixel, so with
                            // radius 2 the first pixel of a row is sampled three times, for taps
                            // 0, 1 and 2.
                            if (column < rowStart)
                            {
                                sample = rowStart;
                            }
                            else if (column <= rowStart + width - 1)
                            {
                                sample = column;
                            }
                            else
                            {
                                sample = rowStart + width - 1;
                            }
                            sumBlue += multiplyTable[k, blue[sample]];
                            sumGreen += multiplyTable[k, green[sample]];
                            sumRed += multiplyTable[k, red[sample]];
                            sumAlpha += multiplyTable[k, alpha[sample]];
                            column++;
                        }

                        // Dividing by kernelSum turns the weighted sum back into a 0..255 value,
                        // which the vertical pass relies on when it uses these results as table
                        // indexes.
                        rowBlue[index] = sumBlue / kernelSum;
                        rowGreen[index] = sumGreen / kernelSum;
                        rowRed[index] = sumRed / kernelSum;
                        rowAlpha[index] = sumAlpha / kernelSum;

                        // With Horizontal alone no vertical pass follows, so the output pixel is
                        // written here in the byte order it was read.
                        if (effectsType == FilterEffectsType.Horizontal)
                        {
                            targetData[position++] = (byte)(sumBlue / kernelSum);
                            targetData[position++] = (byte)(sumGreen / kernelSum);
                            targetData[position++] = (byte)(sumRed / kernelSum);
                            targetData[position++] = (byte)(sumAlpha / kernelSum);
                        }
                    }
                }

                // The vertical pass runs for every type except Horizontal, reads the row arrays
                // when the horizontal pass ran and the raw channels otherwise, and starts writing
                // again at the first output byte.
                if (effectsType != FilterEffectsType.Horizontal)
                {
                    position = 0;
                    for (int row = 0; row < height; row++)
                    {
                        // top is the row of the first tap and may be negative; current moves down
                        // one row per tap from topStart + column.
                        int top = row - kernelRadius;
                        int topStart = top * width;
                        for (int column = 0; column < width; column++)
                        {
                            int sumBlue = 0, sumGreen = 0, sumRed = 0, sumAlpha = 0;
                            int current = topStart + column;
                            int line = top;
                            for (int k = 0; k < kernel.Length; k++)
                            {
                                int sample;
                                // Above the image a tap uses the top row's pixel in this column;
                                // below it, count - (width - column) picks the bottom row's pixel.
                                // For width 10, height 5 and column 3 that is 50 - 7 = 43, in row
                                // 4.
                                if (line < 0)
                                {
                                    sample = column;
                                }
                                else if (line <= height - 1)
                                {
                                    sample = current;
                                }
                                else
                                {
                                    sample = count - (width - column);
                                }

                                if (effectsType != FilterEffectsType.Vertical)
                                {
                                    sumBlue += multiplyTable[k, rowBlue[sample]];
                                    sumGreen += multiplyTable[k, rowGreen[sample]];
                                    sumRed += multiplyTable[k, rowRed[sample]];
                                    sumAlpha += multiplyTable[k, rowAlpha[sample]];
                                }
                                else
                                {
                                    sumBlue += multiplyTable[k, blue[sample]];
                                    sumGreen += multiplyTable[k, green[sample]];
                                    sumRed += multiplyTable[k, red[sample]];
                                    sumAlpha += multiplyTable[k, alpha[sample]];
                                }
                                current += width;
                                line++;
                            }

                            targetData[position++] = (byte)(sumBlue / kernelSum);
                            targetData[position++] = (byte)(sumGreen / kernelSum);
                            targetData[position++] = (byte)(sumRed / kernelSum);
                            targetData[position++] = (byte)(sumAlpha / kernelSum);
                        }
                    }
                }

                // The bitmap is taken from target before the using blocks dispose both buffers.
                result = target.ToBitmap();
            }
        }

        return result;
    }

    /// <summary>
    /// Does no convolution: it finds the first and last pixels with any nonzero byte, copies the
    /// pixels between them and scales their alpha toward zero near the edges of that range.
    /// fadeRows sets the fade depth in whole rows at the start and end of the range; fadeColumns
    /// sets it in pixels on each side, counted from first and last rather than from the image's own
    /// columns.
    /// </summary>
    internal Bitmap BlurBounded(Image image, int fadeColumns, int fadeRows)
    {
        Bitmap result;

        using (BitmapBuffer source = new BitmapBuffer(new Bitmap(image)))
        {
            using (BitmapBuffer target = new BitmapBuffer(new Bitmap(image.Width, image.Height)))
            {
                byte[] sourceData = source.Data;
                byte[] targetData = target.Data;
                int width = source.Width;
                int count = width * source.Height;
                int[] blue = new int[count];
                int[] outBlue = new int[count];
                int[] green = new int[count];
                int[] outGreen = new int[count];
                int[] red = new int[count];
                int[] outRed = new int[count];
                int[] alpha = new int[count];
                int[] outAlpha = new int[count];
                int first = 0;
                int last = 0;

                // If every pixel is all zero the loop finds nothing and first stays 0.
                for (int index = 0; index < count; index++)
                {
                    int offset = index * 4;
                    if (sourceData[offset] != 0 || sourceData[offset + 1] != 0
                        || sourceData[offset + 2] != 0 || sourceData[offset + 3] != 0)
                    {
                        first = index;
                        break;
                    }
                }

                // backOffset starts at the alpha byte of the last pixel and tests that pixel's
                // four bytes; last stays 0 when no nonzero pixel lies after first.
                int backOffset = sourceData.Length - 1;
                for (int index = count - 1; index > first; index--)
                {
                    if (sourceData[backOffset] != 0 || sourceData[backOffset - 1] != 0
                        || sourceData[backOffset - 2] != 0 || sourceData[backOffset - 3] != 0)
                    {
                        last = index;
                        break;
                    }
                    backOffset -= 4;
                }

                int sourceOffset = first * 4;
                for (int index = first; index < count; index++)
                {
                    blue[index] = sourceData[sourceOffset++];
                    green[index] = sourceData[sourceOffset++];
                    red[index] = sourceData[sourceOffset++];
                    alpha[index] = sourceData[sourceOffset++];
                }

                // The copy runs from first up to but not including last; every other output pixel
                // keeps the zero it was allocated with.
                for (int index = first; index < last; index++)
                {
                    outBlue[index] = blue[index];
                    outGreen[index] = green[index];
                    outRed[index] = red[index];
                    outAlpha[index] = alpha[index];
                }

                // band is the number of pixels in fadeRows rows, and the factor climbs from 0 at
                // first toward 1. With width 100 and fadeRows 2, band is 200 and the pixel 50 past
                // first keeps a quarter of its alpha. A band of 0 skips both row loops.
                int band = width * fadeRows;
                for (int index = first; index < first + band; index++)
                {
                    double factor = (double)(index - first) / (double)band;
                    outAlpha[index] = (int)(outAlpha[index] * factor);
                }

                // Mirrors the start fade backwards from last, where the factor is 0.
                for (int index = last; index > last - band; index--)
                {
                    double factor = (double)(last - index) / (double)band;
                    outAlpha[index] = (int)(outAlpha[index] * factor);
                }

                // Column offset c gets factor c / fadeColumns on every whole-row step from first +
                // c, so offset 0 becomes fully transparent; where this meets a row fade the
                // factors multiply.
                for (int column = 0; column < fadeColumns; column++)
                {
                    for (int index = first + column; index < last; index += width)
                    {
                        double factor = (double)column / (double)fadeColumns;
                        outAlpha[index] = (int)(outAlpha[index] * factor);
                    }
                }

                // The same fade, stepping back from last - c by whole rows toward first.
                for (int column = 0; column < fadeColumns; column++)
                {
                    for (int index = last - column; index > first; index -= width)
                    {
                        double factor = (double)column / (double)fadeColumns;
                        outAlpha[index] = (int)(outAlpha[index] * factor);
                    }
                }

                // Every pixel is written, including the zeroed ones outside the copied range, in
                // the byte order it was read.
                int position = 0;
                for (int index = 0; index < count; index++)
                {
                    targetData[position++] = (byte)outBlue[index];
                    targetData[position++] = (byte)outGreen[index];
                    targetData[position++] = (byte)outRed[index];
                    targetData[position++] = (byte)outAlpha[index];
                }

                result = target.ToBitmap();
            }
        }

        return result;
    }
}
