// Rest of Margins (src/Margins.cs), written from its callers: the hashed names PointGeometry
// and DialShape use for the left and top text margins (added to the label box's X and Y, as ContentArranger does
// with GetLeft and GetTop).

internal partial class Margins
{
    internal double absj()
    {
        return GetLeft();
    }

    internal double absl()
    {
        return GetTop();
    }
}
