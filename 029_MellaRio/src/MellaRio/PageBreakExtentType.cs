/*
 * Page break extents; Full is 1 and Partial follows as 2, leaving 0 unnamed.
 */
namespace MellaRio
{
    public enum PageBreakExtentType
    {
        Full = 1,
        Partial
    }
}
