/*
 * Computes one output pixel of a matrix convolution over an interleaved four-channel integer
 * buffer. Kernel-weighted neighbours are summed, and taps outside the image are resolved by
 * duplicating edge pixels, wrapping around or skipping them. The sum is then divided, biased and
 * clamped to 0..255.
 */
using System;
using System.Collections;

internal class ConvolveMatrixFilter
{
    private enum Mode
    {
        EDGEMODE_DUPLICATE = 0,
        EDGEMODE_WRAP = 1,
        EDGEMODE_NONE = 2
    };


    /// <summary>
    /// Channel offsets inside each pixel's four elements, so pixels are stored blue, green, red,
    /// alpha.
    /// </summary>
    private const int A		= 3;	// alpha index
    private const int R 	= 2;    // red component
    private const int G 	= 1;    // green component
    private const int B		= 0;	// blue component

    private ArrayList buffers;

    public ConvolveMatrixFilter()
    {
        buffers = new ArrayList();
    }

    #region Blur convolution methods

    /// <summary>
    /// Clamps point into 0..iterations-1; it serves duplicated edges and, with 256, bounds the
    /// output channels.
    /// </summary>
    static private int convMode(int point, int iterations)
    {
        point = Math.Max(point, 0);
        return Math.Min(point, iterations - 1);
    }

    /// <summary>
    /// A modulo that stays non-negative, so wrap(-1, 5) is 4.
    /// </summary>
    private static int wrap(int point, int size)
    {
        int result = point % size;
        if (result < 0)
        {
            result += size;
        }
        return result;
    }

    /// <summary>
    /// totalWidth is the row stride in elements while columns step by four. targetX and targetY
    /// name the kernel cell aligned with (x, y), and the kernel is read row-major without flipping.
    /// Under EDGEMODE_NONE, outside taps add nothing.
    /// </summary>
    internal static void ConvolveChannels(int[] iPixels, int[] oPixels, int iWidth, int iHeight, int totalWidth, int x, int y, int edgeMode, float[] kernel, float divisor, float bias, bool preserveAlpha, int kWidth, int kHeight, int targetX, int targetY)
    {
        float[] sample = new float[4];
        // The bias argument is scaled from the 0..1 range to the 0..255 channel range.
        bias *= 255f;

        int[] orderMap = { R, G, B, A };

        int channels;
        // With preserveAlpha only red, green and blue are convolved, and alpha is copied from the
        // input afterwards.
        if (preserveAlpha)
        {
            channels = 3;
        }
        else
        {
            channels = 4;
        }

        for (int dy = 0; dy < kHeight; dy++)
        {
            int row = y + dy - targetY;
            bool rowOutside = row < 0 || row >= iHeight;

            for (int dx = 0; dx < kWidth; dx++)
            {
                int col = x + dx - targetX;
                bool colOutside = col < 0 || col >= iWidth;

                for (int i = 0; i < channels; i++)
                {
                    if (!rowOutside && !colOutside)
                    {
                        sample[i] += iPixels[row * totalWidth + 4 * col + orderMap[i]] * kernel[kWidth * dy + dx];
                    }
                    else if (edgeMode == (int)Mode.EDGEMODE_DUPLICATE)
                    {
                        sample[i] += iPixels[convMode(row, iHeight) * totalWidth + convMode(col, iWidth) * 4 + orderMap[i]] * kernel[kWidth * dy + dx];
                    }
                    else if (edgeMode == (int)Mode.EDGEMODE_WRAP)
                    {
                        sample[i] += iPixels[wrap(row, iHeight) * totalWidth + wrap(col, iWidth) * 4 + orderMap[i]] * kernel[kWidth * dy + dx];
                    }
                }
            }
        }

        for (int i = 0; i < channels; i++)
        {
            // A sum of 300 with divisor 1 and bias 0 stores 255.
            oPixels[y * totalWidth + 4 * x + orderMap[i]] = convMode((int)(sample[i] / divisor + bias), 256);
        }

        if (preserveAlpha)
        {
            oPixels[y * totalWidth + 4 * x + A] = iPixels[y * totalWidth + 4 * x + A];
        }
    }


    #endregion
}
