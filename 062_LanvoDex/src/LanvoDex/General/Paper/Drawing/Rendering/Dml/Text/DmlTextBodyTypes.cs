// The DrawingML text body enumerations (bodyPr anchor, vert, horzOverflow, vertOverflow, rtlCol) as 062 TextBodyProperties,
// TextAnchorAdapter, TextBoxLayout and the 015/024 text readers and writers name them, in the order the DrawingML simple types
// (ST_TextAnchoringType, ST_TextVerticalType, ST_TextHorzOverflowType, ST_TextVertOverflowType) list them. Held by no folder;
// written from their callers, in the namespace they name.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlTextAnchoringType
    {
        Top,
        Center,
        Bottom,
        Justified,
        Distributed
    }

    internal enum DmlTextVerticalType
    {
        Horizontal,
        Vertical,
        Vertical270,
        WordArtVertical,
        EastAsianVertical,
        MongolianVertical,
        WordArtVerticalRightToLeft
    }

    internal enum DmlTextHorizontalOverflowType
    {
        Overflow,
        Clip
    }

    internal enum DmlTextVerticalOverflowType
    {
        Overflow,
        Ellipsis,
        Clip
    }

    // The column order of a text body (rtlCol false / true).
    internal enum DmlTextColumnOrder
    {
        LeftToRight,
        RightToLeft
    }
}
