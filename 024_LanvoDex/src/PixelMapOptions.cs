/// <summary>
/// Stores the enabled flag, value array and index passed in, in inherited fields.
/// </summary>
internal class PixelMapOptions : ColorMapBase
{
    // Methods
    public PixelMapOptions(CacheContext context, bool enabled, int[] values, int index)
        : base(context)
    {
        kcd = enabled;
        kcf = values;
        kce = index;
    }
}
