// Class held by no folder: the vertical alignment of a cell, written from its users (IExtendedFormat,
// IXLSRange, the format wrappers); the values are the cell format's vertical alignment codes.
namespace MellaRio
{
    public enum VerticalAlignType
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4,
    }
}
