/// <summary>
/// Holds an owner options object and an integer index, and creates its ElementConfig on the first
/// Cache call, returning that same instance on every later call.
/// </summary>
internal class AxisBinding
{
    private ElementConfig cache;

    private ChartPictureOptions owner;

    private int index;

    internal ChartPictureOptions Owner()
    {
        return owner;
    }

    internal void Owner(ChartPictureOptions value)
    {
        owner = value;
    }

    internal ElementConfig Cache()
    {
        if (cache == null)
        {
            cache = new ElementConfig();
        }
        return cache;
    }

    internal int Index()
    {
        return index;
    }

    internal void Index(int value)
    {
        index = value;
    }
}
