// Enum held by no folder: the line style of a cell border edge, written from its callers. The named styles carry the
// file format's border line style codes (0 none .. 13 slanted dash-dot): WorkbookRecordParser casts the XF record's
// 4-bit codes straight to it. The LayerN names are the same styles as ContentTypeCatalog's code conversion pairs them
// (code 1 <-> Layer6, 2 <-> Layer11, ...), so that conversion gives back the same value.
internal enum ImageLayer
{
    None = 0,
    Thin = 1,
    Medium = 2,
    Dashed = 3,
    Dotted = 4,
    Thick = 5,
    Double = 6,
    Hair = 7,
    MediumDashed = 8,
    DashDot = 9,
    MediumDashDot = 10,
    DashDotDot = 11,
    MediumDashDotDot = 12,
    SlantedDashDot = 13,
    Layer0 = None,
    Layer6 = Thin,
    Layer11 = Medium,
    Layer5 = Dashed,
    Layer2 = Dotted,
    Layer12 = Thick,
    Layer13 = Double,
    Layer1 = Hair,
    Layer10 = MediumDashed,
    Layer4 = DashDot,
    Layer9 = MediumDashDot,
    Layer3 = DashDotDot,
    Layer7 = MediumDashDotDot,
    Layer8 = SlantedDashDot
}
