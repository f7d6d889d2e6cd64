/// <summary>
/// Stores a scale and an offset, each with a getter and setter; a new instance starts with scale 1
/// and offset 0.
/// </summary>
internal class Measurements : ComponentBase
{
    private double offset;

    public double GetScale()
    {
        return scale;
    }
    public void SetScale(double value)
    {
        scale = value;
    }
    public double GetOffset()
    {
        return offset;
    }
    public void SetOffset(double value)
    {
        offset = value;
    }

    /// <summary>
    /// Starts at 1 rather than the default 0 that offset gets.
    /// </summary>
    private double scale = 1;
    public Measurements()
    {
    }
}
