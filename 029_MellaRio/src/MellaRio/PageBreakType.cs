/*
 * Page break kinds numbered 0 to 2, Automatic first and default.
 */
namespace MellaRio
{
    public enum PageBreakType
    {
        Automatic,
        Manual,
        None
    }
}
