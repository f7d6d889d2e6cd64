/*
 * Computes one output pixel of a convolution over int buffers that hold four channel values per
 * pixel, addressed as row * stride + 4 * column + channel. ResampleBlock places the kernel around
 * pixel (x, y) using the anchor targetX, targetY. It sums weighted samples per channel, applying
 * an edge rule for samples outside the image, then divides, adds bias and clamps the result into
 * destination.
 */
using System;
using System.Collections;

internal class ImageFilter
{

    /// <summary>
    /// The values match the edgeMode integers in ResampleBlock: 0 clamps, 1 wraps, and 2 leaves
    /// outside samples out of the sum.
    /// </summary>
    private enum Mode
    {
        EDGEMODE_DUPLICATE = 0,
        EDGEMODE_WRAP = 1,
        EDGEMODE_NONE = 2
    }

    private const int ChannelAlpha = 3;

    private const int ChannelRed = 2;

    private const int ChannelGreen = 1;

    private const int ChannelBlue = 0;

    private ArrayList filters;

    public ImageFilter()
    {
        filters = new ArrayList();
    }

    /// <summary>
    /// Keeps value within 0..limit-1; for example, 300 with limit 256 gives 255.
    /// </summary>
    private static int Clamp(int value, int limit)
    {
        value = Math.Max(value, 0);
        return Math.Min(value, limit - 1);
    }

    internal static void ResampleBlock(int[] source, int[] destination, int width, int height, int stride, int x, int y, int edgeMode, float[] kernel, float divisor, float bias, bool preserveAlpha, int kernelWidth, int kernelHeight, int targetX, int targetY)
    {
        float[] sums = new float[4];
        // The incoming bias is scaled from the 0..1 range to the 0..255 channel range.
        bias *= 255f;
        // Sum slot c reads offset order[c], so the sums hold red, green, blue, alpha while memory
        // stores blue, green, red, alpha.
        int[] order = new int[]{2, 1, 0, 3};
        int channels = preserveAlpha ? 3 : 4;
        for (int ky = 0; ky < kernelHeight; ky++)
        {
            // Kernel cell (targetX, targetY) lands on pixel (x, y); with targetY 1 and y 0, kernel
            // row 0 reads row -1.
            int row = y + ky - targetY;
            bool rowOutside;
            if (row >= 0)
            {
                rowOutside = row >= height;
            }
            else
            {
                rowOutside = true;
            }
            int kx = 0;
            while (kx < kernelWidth)
            {
                int column = x + kx - targetX;
                bool columnOutside;
                if (column >= 0)
                {
                    columnOutside = column >= width;
                }
                else
                {
                    columnOutside = true;
                }
                for (int channel = 0; channel < channels; channel++)
                {
                    float weight = kernel[kernelWidth * ky + kx];
                    if (!rowOutside && !columnOutside)
                    {
                        sums[channel] += source[row * stride + 4 * column + order[channel]] * weight;
                    }
                    else if (edgeMode == 0)
                    {
                        sums[channel] += source[Clamp(row, height) * stride + Clamp(column, width) * 4 + order[channel]] * weight;
                    }
                    else if (edgeMode == 1)
                    {
                        if (height > 0 && width > 0)
                        {
                            // Adding height keeps the result non-negative, so row -1 with height 5
                            // wraps to 4.
                            int wrappedRow = ((row % height) + height) % height;
                            int wrappedColumn = ((column % width) + width) % width;
                            sums[channel] += source[wrappedRow * stride + wrappedColumn * 4 + order[channel]] * weight;
                        }
                        else
                        {
                            sums[channel] += source[height * stride + width * 4 + order[channel]] * weight;
                        }
                    }
                }
                kx++;
            }
        }
        for (int channel = 0; channel < channels; channel++)
        {
            // For example, a sum of 510 with divisor 2 and bias 0 gives 255.
            destination[y * stride + 4 * x + order[channel]] = Clamp((int)(sums[channel] / divisor + bias), 256);
        }
        if (!preserveAlpha)
        {
            return;
        }
        // The alpha is copied unchanged from the source pixel.
        destination[y * stride + 4 * x + 3] = source[y * stride + 4 * x + 3];
    }

}
