// More of ShapeNode's accessors under the names its painters (CellPainter.2, the preset shape renderers) call: the
// text they measure and draw (apvy), its font (apvn) and its colour (apvo, where other calls pass Color.Black).
internal partial class ShapeNode
{
    internal string apvy()
    {
        return Text;
    }

    internal System.Drawing.Font apvn()
    {
        return Font;
    }

    internal System.Drawing.Color apvo()
    {
        return ForeColor;
    }
}
