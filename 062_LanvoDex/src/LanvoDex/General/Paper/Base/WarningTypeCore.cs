// The kind of a conversion warning (Layout, MainContent, ... as the Paper layer's warning sinks report them). Held by no
// LanvoDex folder; the same enum stands in the sibling converter part 054_WelriTec (Documents/Convertors/PublicEnums.cs),
// copied in the order it has there.
namespace LanvoDex.General.Paper.Base
{
    internal enum WarningTypeCore
    {
        Layout,
        MajorLayout,
        MinorLayout,
        Font,
        MainContent,
    }
}
