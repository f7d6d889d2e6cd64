using System.Runtime.CompilerServices;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Rendering;


internal struct DrawingRectangle
{
    #region Internal Implementation
    private double top; // top (unit point)

    /// <summary>
    ///     Represent the y-coordinate of the rectangle
    /// </summary>
    [SpecialName]
    public double get_Top()
    {
        return top;
    }

    /// <summary>
    ///     Represent the y-coordinate of the rectangle
    /// </summary>
    [SpecialName]
    public void set_Top(double value)
    {
        top = value;
    }

    private double height; // height (unit point)

    /// <summary>
    ///     Represent the height of the rectangle
    /// </summary>
    [SpecialName]
    public double get_Height()
    {
        return height;
    }

    /// <summary>
    ///     Represent the height of the rectangle
    /// </summary>
    [SpecialName]
    public void set_Height(double value)
    {
        height = value;
    }

    /// <summary>
    ///     Bottom edge of the rectangle (unit point)
    /// </summary>
    [SpecialName]
    public double get_Bottom()
    {
        return top + height;
    }

    private double left; // left (unit point)

    /// <summary>
    ///     Represents the x-coordinate of the rectangle
    /// </summary>
    [SpecialName]
    public double get_Left()
    {
        return left;
    }
    /// <summary>
    ///     Represents the x-coordinate of the rectangle
    /// </summary>
    [SpecialName]
    public void set_Left(double value)
    {
        left = value;
    }

    private double width; // width (unit point)

    /// <summary>
    ///     Represent the width of the rectangle
    /// </summary>
    [SpecialName]
    public double get_Width()
    {
        return width;
    }

    /// <summary>
    ///     Represent the width of the rectangle
    /// </summary>
    [SpecialName]
    public void set_Width(double value)
    {
        width = value;
    }

    #endregion
}
