/// <summary>
/// Holds a width and a height, both set by the constructor and returned by two getters; no shown
/// member changes them afterwards.
/// </summary>
internal class Dimensions3 : MeasureBase
{
    private double width;
    private double height;
    public Dimensions3(double width, double height)
    {
        this.width = width;
        this.height = height;
    }
    public double GetWidth()
    {
        return width;
    }
    public double GetHeight()
    {
        return height;
    }
}
