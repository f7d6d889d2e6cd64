/*
 * Keeps a color as three channel fractions in [0, 1] and returns them either as stored or
 * converted to linear light through ToLinear. Until SetColor runs the channel array is empty, and
 * GetChannels then returns three zeros. FillGrid walks rows and calls FillRows for each, and
 * FillRows calls Blend once per point with that point's fourth source value as the weight.
 */
using System;
using System.Drawing;

internal abstract class RgbColor : IColorMath
{
    private float[] channels = new float[0];

    public RgbColor()
    {
    }

    public RgbColor(Color color)
    {
        SetColor(color);
    }

    public virtual void SetColor(Color color)
    {
        // Divides each byte by 255, so R 255 becomes 1.0 and G 128 about 0.502.
        channels = new float[3]
        {
            color.R / 255f,
            color.G / 255f,
            color.B / 255f
        };
    }

    public virtual bool IsLinear()
    {
        return true;
    }

    public void Blend(float x, float y, float weight, float[] result)
    {
    }

    /// <summary>
    /// sRGB to linear conversion: values up to 0.03928 are scaled linearly, for example 0.5
    /// becomes about 0.214.
    /// </summary>
    public static float ToLinear(float value)
    {
        // The threshold is compared as a double; above it the power curve maps 1.0 to exactly 1.0.
        if (value <= 0.03928)
        {
            return value / 12.92f;
        }
        return (float)Math.Pow((value + 0.055f) / 1.055f, 2.4000000953674316);
    }

    public virtual float[] GetChannels(bool linear)
    {
        float[] array = new float[3];
        if (channels.Length == 3)
        {
            if (linear)
            {
                for (int i = 0; i < 3; i++)
                {
                    array[i] = ToLinear(channels[i]);
                }
            }
            else
            {
                array[0] = channels[0];
                array[1] = channels[1];
                array[2] = channels[2];
            }
        }
        return array;
    }

    public virtual float[][][] FillGrid(float x, float y, float stepX, float stepY, int width, int height, float[][][] source)
    {
        float[][][] array = new float[height][][];
        for (int i = 0; i < height; i++)
        {
            // Row i is sampled at y + i * stepY and reads source[i], so source needs at least
            // height rows; each row gets a fresh result array.
            array[i] = FillRows(x, y + i * stepY, stepX, width, source[i], null);
        }
        return array;
    }

    public virtual float[][] FillRows(float x, float y, float step, int count, float[][] source, float[][] result)
    {
        if (result == null)
        {
            result = ArrayFactory.CreateJaggedArray(count, 3);
        }
        for (int i = 0; i < count; i++)
        {
            // Each source[i] must hold at least four values, because index 3 supplies the weight.
            Blend(x + i * step, y, source[i][3], result[i]);
        }
        return result;
    }
}
