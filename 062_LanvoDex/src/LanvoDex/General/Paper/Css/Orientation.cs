// The CSS media feature 'orientation' (portrait | landscape), in the namespace its callers name (MediaContext,
// OrientationParser, CssConverterRegistry: LanvoDex.General.Paper.Css). Held by no folder; members as the callers use them.
namespace LanvoDex.General.Paper.Css
{
    internal enum Orientation
    {
        Portrait,
        Landscape
    }
}
