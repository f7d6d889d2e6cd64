/*
 * PathData carries the settings and point data of one drawn path. RotatedBounds moves a shape's
 * box between its stored frame and its on-screen frame: at rotations near 90 or 270 degrees it
 * swaps width and height about the same centre. NormalizeAndApply orders two corners before
 * writing the box through ApplyToShape, and FromShape reads a box back the same way. Spacing holds
 * four edge values.
 */
using System;
using System.Drawing;
using WelriTec.Fields.Shape;

internal class PathData
{
    private bool isFilled;

    private bool isStroked;

    private bool isHidden;

    private int mode;

    /// <summary>
    /// Holds whatever array the caller passed, not a copy, and is null for CreateDefault.
    /// </summary>
    private PointF[] points;

    private float[] weights;

    internal PathData(bool filled, bool stroked, bool hidden, int pathMode, PointF[] pathPoints, float[] pathWeights)
    {
        SetIsFilled(filled);
        SetIsStroked(stroked);
        SetIsHidden(hidden);
        SetMode(pathMode);
        SetPoints(pathPoints);
        SetWeights(pathWeights);
    }
    //create an empty path with no points and no weights
    internal  static PathData CreateDefault()
    {
        return new PathData(false, false, false, 0, null, null);
         
    }

    internal bool GetIsFilled() { return isFilled; }
    internal void SetIsFilled(bool value) { isFilled = value; }

    internal bool GetIsStroked() { return isStroked; }
    internal void SetIsStroked(bool value) { isStroked = value; }

    internal bool GetIsHidden() { return isHidden; }
    internal void SetIsHidden(bool value) { isHidden = value; }

    internal int GetMode() { return mode; }
    internal void SetMode(int value) { mode = value; }

    internal PointF[] GetPoints() { return points; }
    internal void SetPoints(PointF[] value) { points = value; }

    internal float[] GetWeights() { return weights; }
    internal void SetWeights(float[] value) { weights = value; }

}

internal class RotatedBounds
{
    internal double left;
    internal double top;
    internal double width;
    internal double height;

    internal RotatedBounds(double x, double y, double w, double h)
    {
        left = x;
        top = y;
        width = w;
        height = h;
    }

    /// <summary>
    /// Swaps width and height about the same centre: left 0, top 0, width 100, height 40 becomes
    /// left 30, top -30, width 40, height 100, and the centre stays at (50, 20). Doing it twice
    /// restores the original box, so ApplyToShape and FromShape undo each other.
    /// </summary>
    internal void RotateQuarterTurn()
    {
        left += (width - height) / 2;
        top += (height - width) / 2;
        double temp = width;
        width = height;
        height = temp;
    }

    internal static bool IsSidewaysAngle(double angle)
    {
        // C# remainder keeps the sign, so -90 gives -90 and then 270 after the next step.
        angle %= 360;

        if (angle < 0)
            angle += 360;

        // Angles within 45 degrees of 0 or 180 count as upright; those within 45 degrees of 90 or
        // 270 count as sideways. A NaN angle fails every test and reaches the exception.
        if ((angle >= 0 && angle < 45) || (angle >= 135 && angle < 225) ||
            (angle >= 315 && angle < 360))
            return false;
        else if ((angle >= 45 && angle < 135) || (angle >= 225 && angle < 315))
            return true;
        else
            throw new InvalidOperationException("Impossible");
    }

    internal static void NormalizeAndApply(ShapeBase shape, double x1, double x2,
        double y1, double y2)
    {
        // Corners may come in either order; swapping keeps the width and height non-negative, so
        // x1 = 200 and x2 = 100 give a left of 100 and a width of 100.
        if (x1 > x2)
        {
            double temp = x1;
            x1 = x2;
            x2 = temp;
        }
        if (y1 > y2)
        {
            double temp = y1;
            y1 = y2;
            y2 = temp;
        }
        ApplyToShape(shape, UnitConverter.TwipsToPointsExact(x1), 
            UnitConverter.TwipsToPointsExact(y1), 
            UnitConverter.TwipsToPointsExact(x2 - x1),
            UnitConverter.TwipsToPointsExact(y2 - y1));
    }

    internal static void ApplyToShape(ShapeBase shape, double x, double y, double w,
        double h)
    {
        RotatedBounds r = new RotatedBounds(x, y, w, h);

        // At a sideways rotation the stored width and height are swapped against the visible box.
        if (IsSidewaysAngle(shape.Rotation))
            r.RotateQuarterTurn();

        shape.Left = r.left;
        shape.Top = r.top;
        shape.SetWidth(r.width);
        shape.SetHeight(r.height);
    }

    internal static RotatedBounds FromShape(ShapeBase shape)
    {
        RotatedBounds r = new RotatedBounds(shape.Left, shape.Top, shape.Width, shape.Height);

        if (IsSidewaysAngle(shape.Rotation))
            r.RotateQuarterTurn();

        return r;
    }
}

internal struct Spacing
{
    public float Left;
    public float Top;
    public float Right;
    public float Bottom;

    public Spacing(float left, float top, float right, float bottom)
    {
        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }

    /// <summary>Gets a value indicating whether all four values are zero.</summary>
    /// <returns>True if all values are zero.</returns>
    public bool IsZero()
    {
        // Negative zero equals 0.0, so it also counts as zero here.
        if ((double)this.Left == 0.0 && (double)this.Top == 0.0 && ((double)this.Right == 0.0 && (double)this.Bottom == 0.0))
            return true;
        else
            return false;
    }
}
