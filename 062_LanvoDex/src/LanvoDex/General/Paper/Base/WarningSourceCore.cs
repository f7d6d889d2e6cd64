// The source of a conversion warning (the warning sinks' Warn(type, source, message) of the Paper layer: metafile and XPS
// players, image decoders). Held by no LanvoDex folder; the same enum stands in the sibling converter part
// 054_WelriTec (Documents/Convertors/PublicEnums.cs), copied in the order it has there.
namespace LanvoDex.General.Paper.Base
{
    internal enum WarningSourceCore
    {
        None,
        Shapes,
        DML,
        Metafile,
        Xps,
        Pdf,
        Image,
        Svg,
    }
}
