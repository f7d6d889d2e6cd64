// The CSS media feature 'scan' (interlace | progressive), in the namespace its callers name (MediaContext,
// ScanTypeParser, CssConverterRegistry: LanvoDex.General.Paper.Css). Held by no folder; members as the callers use them.
namespace LanvoDex.General.Paper.Css
{
    internal enum ScanType
    {
        Interlace,
        Progressive
    }
}
