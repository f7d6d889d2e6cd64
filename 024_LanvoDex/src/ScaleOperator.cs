/*
 * Stores one width that Evaluate returns for any input and that Transform uses to rescale points.
 */
using System;

class ScaleOperator : IEvaluator
{
    private readonly Double width;

    public ScaleOperator(Double width)
    {
        this.width = width;
    }

    public Double Evaluate(EvalInput input)
    {
        return width;
    }

    public Point2 Transform(Point2 point)
    {
        MutablePoint ret = new MutablePoint();
        ret.SetWidth(width);

        Double widthRatio;
        // A zero input width gives a ratio of 0, collapsing x and y to 0 rather than dividing by
        // zero.
        if (point.GetWidth() != 0)
        {
            widthRatio = ret.GetWidth() / point.GetWidth();
        }
        else
        {
            widthRatio = 0;
        }

        ret.SetX(point.GetX() * widthRatio);
        ret.SetY(point.GetY() * widthRatio);

        return ret;
    }

}
