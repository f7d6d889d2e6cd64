/*
 * Builds 5x5 ColorMatrix2 instances for brightness and contrast, opacity, grayscale and blending
 * between two colours. Each method fills a jagged float array whose diagonal scales the red,
 * green, blue and alpha inputs and whose fifth row adds constant offsets. ToUnit maps 0-255
 * channel values to the 0-1 range those entries use, and the grayscale matrix is built once and
 * cached.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.TrueType;

internal class ColorMatrixFactory
{
    #region Static fields

    private static ColorMatrix2 grayscaleMatrix;

    #endregion

    #region Static methods

    internal static ColorMatrix2 CreateBrightnessMatrix(float contrast, float brightness)
    {
        float scale;
        // Contrast picks the scale: above 0.99 it is 500, below 0.5 it is 2 * contrast (0.25 gives
        // 0.5), and between them a tangent curve starts at 1 for 0.5 (0.75 gives 1.1 * tan(pi/4) +
        // 1 = 2.1), capped at 500.
        if (contrast > 0.99f)
        {
            scale = 500f;
        }
        else if (contrast < 0.5f)
        {
            scale = 2f * contrast;
        }
        else
        {
            scale = Math.Min(1.1f * (float)Math.Tan(Math.PI * (contrast - 0.5f)) + 1f, 500f);
        }

        // At scale 1 this is 2 * brightness - 1, so brightness 0.5 adds nothing; at scale 2.1 and
        // brightness 0.5 it is -0.55.
        float shift = scale * (brightness - 1f) + brightness;
        float[][] array = new float[][]
        {
            new float[]
            {
                scale,
                0,
                0,
                0,
                0
            },
            new float[]
            {
                0,
                scale,
                0,
                0,
                0
            },
            new float[]
            {
                0,
                0,
                scale,
                0,
                0
            },
            new float[] { 0, 0, 0, 1, 0 },
            new float[]
            {
                shift,
                shift,
                shift,
                0,
                1
            }
        };
        ColorMatrix2 result = new ColorMatrix2(array);
        return result;
    }

    internal static ColorMatrix2 CreateOpacityMatrix(int alpha)
    {
        // Only alpha changes: it is multiplied by alpha / 255, so 255 keeps opacity and 0 gives
        // full transparency; values outside 0-255 are not clamped.
        float[][] array = new float[][]
        {
            new float[] { 1, 0, 0, 0, 0 },
            new float[] { 0, 1, 0, 0, 0 },
            new float[] { 0, 0, 1, 0, 0 },
            new float[]
            {
                0,
                0,
                0,
                ToUnit(alpha),
                0
            },
            new float[] { 0, 0, 0, 0, 1 }
        };
        return new ColorMatrix2(array);
    }

    private static float ToUnit(int value)
    {
        return value / 255f;
    }

    internal static ColorMatrix2 GetGrayscaleMatrix()
    {
        // Built on the first call; each later call returns the same instance. The weights in each
        // column sum to 1.0.
        if (grayscaleMatrix == null)
        {
            float[][] array = new float[][]
            {
                new float[]
                {
                    0.2125f,
                    0.2125f,
                    0.2125f,
                    0,
                    0
                },
                new float[]
                {
                    0.7154f,
                    0.7154f,
                    0.7154f,
                    0,
                    0
                },
                new float[]
                {
                    0.0721f,
                    0.0721f,
                    0.0721f,
                    0,
                    0
                },
                new float[] { 0, 0, 0, 1, 0 },
                new float[]
                {
                    1E-07f,
                    1E-07f,
                    1E-07f,
                    0,
                    1
                }
            };
            grayscaleMatrix = new ColorMatrix2(array);
        }
        return grayscaleMatrix;
    }

    internal static ColorMatrix2 CreateBlendMatrix(IFilter filter, ParentContext context, CellRow start, CellRow end)
    {
        ColorValue2 from = start.ᜀ(context, filter);
        ColorValue2 to = end.ᜀ(context, filter);
        // Each channel maps linearly from the start value at input 0 to the end value at input 1:
        // start 255 and end 0 give scale -1 and offset 1, inverting that channel. Alpha passes
        // through.
        float[][] array = new float[][]
        {
            new float[]
            {
                ToUnit(to.ᜃ() - from.ᜃ()),
                0,
                0,
                0,
                0
            },
            new float[]
            {
                0,
                ToUnit(to.ᜇ() - from.ᜇ()),
                0,
                0,
                0
            },
            new float[]
            {
                0,
                0,
                ToUnit(to.ᜄ() - from.ᜄ()),
                0,
                0
            },
            new float[] { 0, 0, 0, 1, 0 },
            new float[]
            {
                ToUnit(from.ᜃ()),
                ToUnit(from.ᜇ()),
                ToUnit(from.ᜄ()),
                0,
                1
            }
        };
        ColorMatrix2 result = new ColorMatrix2(array);
        return result;
    }

    #endregion
}
