/*
 * Image stretch modes numbered from 1, so a zero value names no member.
 */
namespace Spire.Spreadsheet.Grid
{
    public enum ImageContentStretch
    {
        Fill = 1,
        Uniform,
        Absolute
    }
}
