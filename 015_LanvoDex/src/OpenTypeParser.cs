using System;
using System.Drawing;

#if LANVODEX_015_UNNAMED_COPIES // ColoredPoint3D: named by no compiled file, on types held nowhere
internal class ColoredPoint3D : RgbColor, IColorMath
{
    #region fds

    private float x;
    private float y;
    private float z;

    #endregion

    #region interface

    public ColoredPoint3D(float x, float y, float z, Color color) : base(color)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public override bool IsHollow()
    {
        return false;
    }

    public virtual float GetX()
    {
        return x;
    }
    public virtual float GetY()
    {
        return y;
    }
    public virtual float GetZ()
    {
        return z;
    }

    public void GetNormalizedDirection(float xv, float yv, float zv, float[] o)
    {
        float dx = x - xv;
        float dy = y - yv;
        float dz = z - zv;

        float L = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        if (L > 0)
        {
            float div = 1f / L;
            dx *= div;
            dy *= div;
            dz *= div;
        }
        o[0] = dx;
        o[1] = dy;
        o[2] = dz;
    }

    #endregion
}
#endif

internal class CurveSet : IRangeChecker
{
    #region fds

    private TokenRuleCollection[] upperGroups;
    private TokenRuleCollection[] lowerGroups;

    #endregion

    #region interface

    public CurveSet(double[][] upper, double[][] lower)
    {
        upperGroups = new TokenRuleCollection[upper.Length];
        lowerGroups = new TokenRuleCollection[lower.Length];

        for (int i = 0; i < upper.Length; i++)
        {
            upperGroups[i] = new TokenRuleCollection();
            for (int j = 0; j < upper[i].Length; j++)
            {
                upperGroups[i].Add(new SecondaryLinearSegment(upper[i][j], upper[i][++j]));
            }
        }

        for (int i = 0; i < lower.Length; i++)
        {
            lowerGroups[i] = new TokenRuleCollection();
            for (int j = 0; j < lower[i].Length; j++)
            {
                lowerGroups[i].Add(new LinearSegment(lower[i][j], lower[i][++j]));
            }
        }
    }

    public TokenRuleCollection[] GetUpperGroups()
    {
        return upperGroups;
    }

    public TokenRuleCollection[] GetLowerGroups()
    {
        return lowerGroups;
    }

    public bool IsInRange(double value)
    {
        foreach (TokenRuleCollection group in upperGroups)
        {
            foreach (SecondaryLinearSegment segment in group)
            {
                if (segment.IsInRange(value))
                {
                    return true;
                }
            }
        }

        foreach (TokenRuleCollection group in lowerGroups)
        {
            foreach (SecondaryLinearSegment segment in group)
            {
                if (segment.IsInRange(value))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public double Identity(double value)
    {
        foreach (TokenRuleCollection group in upperGroups)
        {
            foreach (SecondaryLinearSegment segment in group)
            {
                if (segment.IsInRange(value))
                {
                    return segment.Identity(value);
                }
            }
        }

        foreach (TokenRuleCollection group in lowerGroups)
        {
            foreach (SecondaryLinearSegment segment in group)
            {
                if (segment.IsInRange(value))
                {
                    return segment.Identity(value);
                }
            }
        }
        return value;
    }

    #endregion
}

internal class CurveBuilder
{
    #region fds

    private bool closed;
    private double[][] xValues;
    private double[][] yValues;
    private int xCount;
    private int yCount;
    private int index;

    #endregion

    #region interface

    public CurveBuilder()
    {
        closed = false;
    }

    public bool IsClosed()
    {
        return closed;
    }

    public double[][] GetYValues()
    {
        return yValues;
    }

    public double[][] GetXValues()
    {
        return xValues;
    }

    public void Close()
    {
        closed = true;
        xValues = null;
        yValues = null;
    }

    public void Open()
    {
        closed = false;
    }

    public void Append(double value)
    {
        if (xValues == null)
        {
            xCount = (int)value;
            xValues = new double[xCount][];
            return;
        }

        if (xCount > 0)
        {
            xValues[xValues.Length - xCount][index] = Math.Abs(value);
            if (value < 0d)
            {
                xCount--;
                index = 0;
            }
            return;
        }

        if (yValues == null)
        {
            yCount = (int)value;
            yValues = new double[yCount][];
            return;
        }

        if (yCount > 0)
        {
            yValues[yValues.Length - yCount][index] = Math.Abs(value);
            if (value < 0d)
            {
                yCount--;
                index = 0;
            }
        }
    }

    #endregion
}
