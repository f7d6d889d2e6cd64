// The width source of the basic text layout: the width of each next line (015 AxisEdgeLayout: the first line's edge, then the others').
internal interface WidthProvider
{
    /// <summary>The width of the next line.</summary>
    double __n5feceb66ffc86f38d952786c();
}

internal static class WidthProviderExtensions
{
    // The name 015 LineLayoutBuilder calls for the same member.
    internal static double buildWidth(this WidthProvider provider)
    {
        return provider.__n5feceb66ffc86f38d952786c();
    }
}
