/*
 * Blurs a 4-byte-per-pixel bitmap with an integer kernel whose weights grow quadratically toward
 * the centre. It also, separately, scales down the fourth byte of pixels near the ends of the
 * image's non-empty span. BuildKernel fills kernel, kernelSum and weightTable at construction and
 * on each Radius change, and both blur passes read those tables. ApplyBlur splits pixels into four
 * channel arrays, runs a row pass, a column pass or both as effectType selects, then writes
 * weighted averages into a new bitmap.
 */
using System.Drawing;
using LanvoDex.General.Paper.Svg.FilterEffects;

internal class GaussianBlurFilter
{
    int kernelSum;
    /// <summary>
    /// weightTable[i, v] is kernel[i] * v for every byte value v, so the blur loops look up
    /// products instead of multiplying.
    /// </summary>
    int[,] weightTable;
    int radius;
    FilterEffectsType effectType;
    int[] kernel;

    public GaussianBlurFilter(int radius, FilterEffectsType effectType)
    {
        this.radius = radius;
        this.effectType = effectType;
        BuildKernel();
    }

    public GaussianBlurFilter(int radius): this(radius, FilterEffectsType.Both)
    {
    }

    /// <summary>
    /// Radius 1 gives kernel [1, 4, 1] and kernelSum 6.
    /// </summary>
    public GaussianBlurFilter(): this(1, FilterEffectsType.Both)
    {
    }

    /// <summary>
    /// Slot i, counted from either outer edge, gets weight (i + 1) squared. The centre gets (radius
    /// + 1) squared after the loop, which covers only offsets 1..radius. Radius 2 yields [1, 4, 9,
    /// 4, 1] with kernelSum 19; radius 0 yields a single weight 1, so a blur copies its input.
    /// </summary>
    void BuildKernel()
    {
        int size = radius * 2 + 1;
        kernel = new int[size];
        weightTable = new int[size, 256];
        kernelSum = 0;
        for (int offset = 1; offset <= radius; offset++)
        {
            int left = radius - offset;
            int right = radius + offset;
            kernel[left] = kernel[right] = (left + 1) * (left + 1);
            kernelSum += kernel[right] + kernel[left];
            for (int value = 0; value < 256; value++)
            {
                weightTable[left, value] = weightTable[right, value] = kernel[right] * value;
            }
        }
        kernel[radius] = (radius + 1) * (radius + 1);
        kernelSum += kernel[radius];
        for (int value = 0; value < 256; value++)
        {
            weightTable[radius, value] = kernel[radius] * value;
        }
    }

    public FilterEffectsType EffectType
    {
        get { return effectType; }
        set { effectType = value; }
    }

    public int Radius
    {
        get { return radius; }
        // Rebuilds the tables at once so the next blur uses the new window; EffectType needs no
        // rebuild because the tables ignore it.
        set
        {
            radius = value;
            BuildKernel();
        }
    }

    /// <summary>
    /// Any effectType other than Horizontal or Vertical runs the row pass into the blurred arrays
    /// and then the column pass over them, giving a two-dimensional blur. Horizontal writes the row
    /// results straight to the output and returns early. Vertical runs only the column pass, on the
    /// source channels.
    /// </summary>
    public Bitmap ApplyBlur(Image image)
    {
        using (PixelBitmap input = new PixelBitmap(new Bitmap(image)))
        using (PixelBitmap output = new PixelBitmap(new Bitmap(image.Width, image.Height)))
        {
            int width = input.ymy();
            int height = input.yna();
            int count = width * height;
            int[] source0 = new int[count];
            int[] blurred0 = new int[count];
            int[] source1 = new int[count];
            int[] blurred1 = new int[count];
            int[] source2 = new int[count];
            int[] blurred2 = new int[count];
            int[] source3 = new int[count];
            int[] blurred3 = new int[count];

            // Splits the interleaved buffer so each byte position is blurred on its own; the
            // buffer must hold at least width * height * 4 bytes.
            byte[] pixels = input.ymx();
            int offset = 0;
            for (int index = 0; index < count; index++)
            {
                source0[index] = pixels[offset++];
                source1[index] = pixels[offset++];
                source2[index] = pixels[offset++];
                source3[index] = pixels[offset++];
            }

            byte[] result = output.ymx();
            int rowStart = 0;
            int position = 0;
            int sum0, sum1, sum2, sum3;

            if (effectType != FilterEffectsType.Vertical)
            {
                for (int index = 0; index < count; index++)
                {
                    sum0 = sum1 = sum2 = sum3 = 0;
                    // The window runs from index - radius to index + radius; positions outside the
                    // row range starting at rowStart take that range's first or last pixel,
                    // repeating the edge value.
                    int sample = index - radius;
                    for (int step = 0; step < kernel.Length; step++, sample++)
                    {
                        int pixel;
                        if (sample < rowStart)
                            pixel = rowStart;
                        else if (sample <= rowStart + width - 1)
                            pixel = sample;
                        else
                            pixel = rowStart + width - 1;

                        sum0 += weightTable[step, source0[pixel]];
                        sum1 += weightTable[step, source1[pixel]];
                        sum2 += weightTable[step, source2[pixel]];
                        sum3 += weightTable[step, source3[pixel]];
                    }

                    // Each sum is at most 255 * kernelSum, so dividing gives 0..255 and the byte
                    // casts never wrap.
                    blurred0[index] = sum0 / kernelSum;
                    blurred1[index] = sum1 / kernelSum;
                    blurred2[index] = sum2 / kernelSum;
                    blurred3[index] = sum3 / kernelSum;

                    if (effectType == FilterEffectsType.Horizontal)
                    {
                        result[position++] = (byte)(sum0 / kernelSum);
                        result[position++] = (byte)(sum1 / kernelSum);
                        result[position++] = (byte)(sum2 / kernelSum);
                        result[position++] = (byte)(sum3 / kernelSum);
                    }

                    if (index > 0 && index % width == 0)
                        rowStart += width;
                }
            }

            if (effectType == FilterEffectsType.Horizontal)
                return output.ymz();

            position = 0;
            for (int row = 0; row < height; row++)
            {
                // The column window starts radius rows above the current row and moves down one
                // row, width indices, per step.
                int firstRow = row - radius;
                int rowOffset = firstRow * width;
                for (int column = 0; column < width; column++)
                {
                    sum0 = sum1 = sum2 = sum3 = 0;
                    int sample = rowOffset + column;
                    int sampleRow = firstRow;
                    for (int step = 0; step < kernel.Length; step++)
                    {
                        int pixel;
                        // Rows above the top take this column's top pixel and rows below the
                        // bottom take its bottom pixel; for width 3 and height 2, column 1 clamps
                        // to indices 1 and 4.
                        if (sampleRow < 0)
                            pixel = column;
                        else if (sampleRow <= height - 1)
                            pixel = sample;
                        else
                            pixel = count - (width - column);

                        // Vertical-only reads the original channels; the two-pass case reads the
                        // row-blurred values.
                        if (effectType == FilterEffectsType.Vertical)
                        {
                            sum0 += weightTable[step, source0[pixel]];
                            sum1 += weightTable[step, source1[pixel]];
                            sum2 += weightTable[step, source2[pixel]];
                            sum3 += weightTable[step, source3[pixel]];
                        }
                        else
                        {
                            sum0 += weightTable[step, blurred0[pixel]];
                            sum1 += weightTable[step, blurred1[pixel]];
                            sum2 += weightTable[step, blurred2[pixel]];
                            sum3 += weightTable[step, blurred3[pixel]];
                        }

                        sample += width;
                        sampleRow++;
                    }

                    result[position++] = (byte)(sum0 / kernelSum);
                    result[position++] = (byte)(sum1 / kernelSum);
                    result[position++] = (byte)(sum2 / kernelSum);
                    result[position++] = (byte)(sum3 / kernelSum);
                }
            }

            return output.ymz();
        }
    }

    /// <summary>
    /// Copies the image without blurring, keeping only pixels from the first one with any nonzero
    /// byte up to, but not including, the last such pixel. It scales down their fourth byte
    /// linearly near both ends of that span, and all other output pixels are zero.
    /// </summary>
    internal Bitmap ApplyScaledBlur(Image image, int horizontalFade, int verticalFade)
    {
        using (PixelBitmap input = new PixelBitmap(new Bitmap(image)))
        using (PixelBitmap output = new PixelBitmap(new Bitmap(image.Width, image.Height)))
        {
            int width = input.ymy();
            int count = width * input.yna();
            int[] source0 = new int[count];
            int[] result0 = new int[count];
            int[] source1 = new int[count];
            int[] result1 = new int[count];
            int[] source2 = new int[count];
            int[] result2 = new int[count];
            int[] source3 = new int[count];
            int[] result3 = new int[count];

            byte[] pixels = input.ymx();
            int backOffset = pixels.Length - 1;
            int offset = 0;
            int first = 0;
            int last = 0;

            for (int index = 0; index < count; index++)
            {
                int value0 = pixels[offset++];
                int value1 = pixels[offset++];
                int value2 = pixels[offset++];
                int value3 = pixels[offset++];
                // offset steps back four so the copy below begins with this pixel.
                if (value0 != 0 || value1 != 0 || value2 != 0 || value3 != 0)
                {
                    first = index;
                    offset -= 4;
                    break;
                }
            }

            // Reads four bytes at a time backward from the buffer end; byte order within a pixel
            // does not affect the nonzero test.
            for (int index = count - 1; index > first; index--)
            {
                int value0 = pixels[backOffset--];
                int value1 = pixels[backOffset--];
                int value2 = pixels[backOffset--];
                int value3 = pixels[backOffset--];
                if (value0 != 0 || value1 != 0 || value2 != 0 || value3 != 0)
                {
                    last = index;
                    break;
                }
            }

            for (int index = first; index < count; index++)
            {
                source0[index] = pixels[offset++];
                source1[index] = pixels[offset++];
                source2[index] = pixels[offset++];
                source3[index] = pixels[offset++];
            }

            for (int index = first; index < last; index++)
            {
                result0[index] = source0[index];
                result1[index] = source1[index];
                result2[index] = source2[index];
                result3[index] = source3[index];
            }

            // With width 10 and verticalFade 2, fadeSpan is 20 pixels and pixel first + 5 is
            // scaled by 0.25; a verticalFade of 0 skips both ramps, so no division by zero runs.
            int fadeSpan = width * verticalFade;
            for (int index = first; index < first + fadeSpan; index++)
            {
                double factor = (double)(index - first) / (double)fadeSpan;
                result3[index] = (int)(result3[index] * factor);
            }

            // The mirrored ramp reaches factor 0 at last.
            for (int index = last; index > last - fadeSpan; index--)
            {
                double factor = (double)(last - index) / (double)fadeSpan;
                result3[index] = (int)(result3[index] * factor);
            }

            // Columns are counted from first, not from each row start. Column c, repeated every
            // width pixels up to last, is scaled by c / horizontalFade, so column 0 becomes zero.
            // Pixels that also sit inside a vertical ramp get both factors.
            for (int column = 0; column < horizontalFade; column++)
            {
                for (int index = first + column; index < last; index += width)
                {
                    double factor = (double)column / (double)horizontalFade;
                    result3[index] = (int)(result3[index] * factor);
                }
            }

            for (int column = 0; column < horizontalFade; column++)
            {
                for (int index = last - column; index > first; index -= width)
                {
                    double factor = (double)column / (double)horizontalFade;
                    result3[index] = (int)(result3[index] * factor);
                }
            }

            byte[] result = output.ymx();
            int position = 0;
            // Interleaves the four arrays back in the byte order they were read.
            for (int index = 0; index < count; index++)
            {
                result[position++] = (byte)result0[index];
                result[position++] = (byte)result1[index];
                result[position++] = (byte)result2[index];
                result[position++] = (byte)result3[index];
            }

            return output.ymz();
        }
    }
}
