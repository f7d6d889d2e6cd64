// Class held by no folder: the horizontal alignment of a cell, written from its users (IExtendedFormat,
// IXLSRange, the format wrappers); the values are the cell format's alignment codes, the same numbers as
// HAlign2007 gives the xlsx names (the xlsx reader parses those names and casts them to this type).
namespace MellaRio
{
    public enum HorizontalAlignType
    {
        General = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Fill = 4,
        Justify = 5,
        CenterAcrossSelection = 6,
        Distributed = 7,
    }
}
