// DmlTextAlignment: a DrawingML paragraph's alignment (algn attribute) as 015 ParagraphSettings keeps it and 062 TextFormatAdapter
// converts it (Left, Center, Right, Justified, JustifiedLow, Distributed, ThaiDistributed: the callers' names, in the order the
// converter's switch and the DrawingML text alignment type list them). Held by no folder; written from its callers, in the namespace they name.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlTextAlignment
    {
        Left,
        Center,
        Right,
        Justified,
        JustifiedLow,
        Distributed,
        ThaiDistributed
    }
}
