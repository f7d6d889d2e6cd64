// The border of a ShapeNode is a ShapeStyle2 (the line settings of ShapeStyle5, ShapeNode's other rendering: no-line
// flag, width, colour, head and tail arrows), under the names the shape painters call: apvf()/GetLine() the line,
// afuo() no line, afuv() width, afuw()/afuz() head/tail arrow kind and afup/afus their setters. The arrow kinds
// (StateKind, PaintSource) are the line-end table ArrowHead (MellaRio.Wpf.32.cs).
global using StateKind = global::ArrowHead;
global using PaintSource = global::ArrowHead;

internal partial class ShapeStyle2
{
    // A node's border has no ShapeStyle5 owner (the owner is only kept, never read).
    internal ShapeStyle2(ShapeNode node) : this((ShapeStyle5)null)
    {
    }

    internal bool afuo() => IsNone();

    internal float afuv() => Width();

    internal ArrowHead afuw() => Fill();

    internal ArrowHead afuz() => Highlight();

    internal void afup(ArrowHead value) => Fill(value);

    internal void afus(ArrowHead value) => Highlight(value);
}

internal partial class ShapeNode
{
    internal ShapeStyle2 apvf() => Border;

    internal ShapeStyle2 GetLine() => Border;
}
