/// <summary>
/// Holds a shape's four edge positions as doubles and four margins as floats, each a plain field
/// behind a getter and setter method pair, with the edge accessors public and the margin accessors
/// internal. No accessor checks or converts anything: setters store the value as given and getters
/// return it. Nothing links an edge to its margin or keeps left below right or top below bottom, so
/// callers must keep those relations themselves. A new instance starts with every edge and margin
/// at zero, and the code fixes no unit for any of them.
/// </summary>
internal class ShapeBounds
{
    private double left;

    private double top;

    private double right;

    private double bottom;

    private float leftMargin;

    private float topMargin;

    private float rightMargin;

    private float bottomMargin;

    [System.Runtime.CompilerServices.SpecialName]
    public double Left()
    {
        return left;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Left(double value)
    {
        left = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float LeftMargin()
    {
        return leftMargin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void LeftMargin(float value)
    {
        leftMargin = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Top()
    {
        return top;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Top(double value)
    {
        top = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float TopMargin()
    {
        return topMargin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void TopMargin(float value)
    {
        topMargin = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Right()
    {
        return right;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Right(double value)
    {
        right = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float RightMargin()
    {
        return rightMargin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void RightMargin(float value)
    {
        rightMargin = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Bottom()
    {
        return bottom;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Bottom(double value)
    {
        bottom = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float BottomMargin()
    {
        return bottomMargin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void BottomMargin(float value)
    {
        bottomMargin = value;
    }
}
