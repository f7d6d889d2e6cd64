/*
 * Computes one output pixel of a convolution over int arrays that hold four entries per pixel,
 * rows stride entries apart. The kernel is anchored at (targetX, targetY), and the weighted sums
 * for each channel are divided by divisor and offset by bias. Samples that fall outside the image
 * are handled according to edgeMode. Each result is clamped to 0..255 and written at (x, y) in
 * target. When preserveAlpha is set, only three channels are convolved and alpha is copied from
 * source.
 */
using System;

#pragma warning disable

internal class ConvolveMatrixFilter
{
    private const int AlphaIndex = 3;
    private const int RedIndex = 2;
    private const int GreenIndex = 1;
    private const int BlueIndex = 0;
    private System.Collections.ArrayList items;
    public ConvolveMatrixFilter()
    {
        items = new System.Collections.ArrayList();
    }
    /// <summary>
    /// Pins value into 0..limit-1. With limit 256, 300 becomes 255 and -4 becomes 0.
    /// </summary>
    private static int Clamp(int value, int limit)
    {
        value = System.Math.Max(value, 0);
        return System.Math.Min(value, limit - 1);
    }
    internal static void ApplyConvolution(int[] source, int[] target, int width, int height,
                               int stride, int x, int y, int edgeMode,
                               float[] kernel, float divisor, float bias,
                               bool preserveAlpha, int orderX, int orderY, int targetX,
                               int targetY)
    {
        float[] sums = new float[4];
        // Bias is given in 0..1 units and scaled here, so a bias of 0.5 adds 127.5 before
        // truncation.
        bias *= 255f;
        // Sum slot 0 reads offset 2 and slot 2 reads offset 0. Alpha stays in slot 3, so dropping
        // the last slot for preserveAlpha skips only alpha.
        int[] channels = new int[] { 2, 1, 0, 3 };
        int channelCount = preserveAlpha ? 3 : 4;
        for (int row = 0; row < orderY; row++)
        {
            // The anchor shifts the window: with orderY 3 and targetY 1, rows 0..2 read y-1, y and
            // y+1.
            int sourceY = y + row - targetY;
            bool outsideY = sourceY < 0 || sourceY >= height;
            for (int column = 0; column < orderX; column++)
            {
                int sourceX = x + column - targetX;
                bool outsideX = sourceX < 0 || sourceX >= width;
                for (int channel = 0; channel < channelCount; channel++)
                {
                    float weight = kernel[orderX * row + column];
                    if (!outsideY && !outsideX)
                    {
                        sums[channel] += source[sourceY * stride + 4 * sourceX + channels[channel]] * weight;
                    }
                    else if (edgeMode == 0)
                    {
                        // edgeMode 0 clamps both coordinates, repeating the nearest edge pixel.
                        sums[channel] += source[Clamp(sourceY, height) * stride + Clamp(sourceX, width) * 4 + channels[channel]] * weight;
                    }
                    else if (edgeMode == 1)
                    {
                        // edgeMode 1 reads the entry at height*stride + width*4 plus the channel
                        // offset for every outside sample. Any other edgeMode adds nothing for
                        // outside samples.
                        sums[channel] += source[height * stride + width * 4 + channels[channel]] * weight;
                    }
                }
            }
        }
        for (int channel = 0; channel < channelCount; channel++)
        {
            // The int cast truncates toward zero before clamping. For example, a sum of 510 with
            // divisor 2 and bias 0 gives 255.
            target[y * stride + 4 * x + channels[channel]] = Clamp((int)(sums[channel] / divisor + bias), 256);
        }
        if (preserveAlpha)
        {
            target[y * stride + 4 * x + 3] = source[y * stride + 4 * x + 3];
        }
    }


    private enum Mode : int
    {
        EDGEMODE_DUPLICATE,
        EDGEMODE_WRAP,
        EDGEMODE_NONE
    }
}
