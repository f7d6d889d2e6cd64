/*
 * Holds a colour as three red, green and blue components scaled to 0..1. GetComponents returns a
 * copy, optionally passed through Linearize. ConvertBlocks and ConvertRows walk nested arrays and
 * pass each entry to ConvertColor.
 */
using System;
using System.Drawing;

internal abstract class ColorBase : ColorSpaceBase
{

    /// <summary>
    /// Stays empty until SetColor runs, and GetComponents then returns three zeros.
    /// </summary>
    private float[] components = new float[0];

    #region constructors

    public ColorBase()
    {
    }

    public ColorBase(Color color)
    {
        SetColor(color);
    }

    #endregion

    #region build-in methods

    public virtual void SetColor(Color color)
    {
        // Each byte channel is divided by 255, so R=51 gives 0.2 and R=255 gives 1.0.
        components = new float[3];
        components[0] = (float)color.R / 255;
        components[1] = (float)color.G / 255;
        components[2] = (float)color.B / 255;
    }

    public virtual bool IsReady()
    {
        return true;
    }

    public void ConvertColor(float cl0, float cl1, float cl2, float[] res)
    {
    }

    public static float Linearize(float nC)
    {
        // Small values are scaled linearly: 0.03 gives about 0.00232. Larger values use the power
        // curve: 0.5 gives ((0.5+0.055)/1.055)^2.4, about 0.214.
        if (nC <= 0.03928)
        {
            return nC / 12.92f;
        }
        return (float)Math.Pow((nC + 0.055f) / 1.055f, 2.4000000953674316);
    }

    public virtual float[] GetComponents(bool gamma)
    {
        // A new array is returned on each call, so callers may change it without touching the
        // stored components.
        float[] retVal = new float[3];
        if (components.Length == 3)
        {
            if (gamma)
            {
                retVal[0] = Linearize(components[0]);
                retVal[1] = Linearize(components[1]);
                retVal[2] = Linearize(components[2]);
                return retVal;
            }
            else
            {
                retVal[0] = components[0];
                retVal[1] = components[1];
                retVal[2] = components[2];
                return retVal;
            }
        }
        return retVal;
    }

    public virtual float[][][] ConvertBlocks(float white, float black, float height, float width, int format, int len, float[][][] data)
    {
        float[][][] result = new float[len][][];
        for (int i = 0; i < len; i++)
        {
            result[i] = ConvertRows(white, black, height, format, data[i], null);
            // Each block advances the starting value by width, and height is passed on as the step
            // used inside the row.
            black += width;
        }
        return result;
    }

    public virtual float[][] ConvertRows(float white, float black, float width, int format, float[][] data, float[][] nVals)
    {
        int i;
        if (null == nVals)
        {
            // When the caller supplies no buffer, format rows of three floats are allocated.
            nVals = JaggedArrayBuilder.CreateJaggedArray(format, 3);
        }
        for (i = 0; i < format; i++)
        {
            ConvertColor(white, black, data[i][3], nVals[i]);
            white += width;
        }
        return nVals;
    }
    #endregion
}
