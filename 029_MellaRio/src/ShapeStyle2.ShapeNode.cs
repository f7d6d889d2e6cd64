// The border of a ShapeNode is a ShapeStyle2 (the line settings of ShapeStyle5, ShapeNode's other rendering: no-line
// flag, width, colour, head and tail arrows), under the names the shape painters call: apvf()/GetLine() the line,
// afuo() no line, afuv() width, afur()/GetColor() colour, afuw()/afuz() (GetStartCap/GetEndCap) head/tail arrow kind
// and afup/afus (SetStartCap/SetEndCap) their setters. The arrow kinds
// (StateKind, PaintSource) are the line-end table ArrowHead (MellaRio.Wpf.32.cs).
global using StateKind = global::ArrowHead;
global using PaintSource = global::ArrowHead;

internal partial class ShapeStyle2
{
#if MELLARIO_SHAPENODE // ShapeNode is out: nothing built constructs it
    // A node's border has no ShapeStyle5 owner (the owner is only kept, never read).
    internal ShapeStyle2(ShapeNode node) : this((ShapeStyle5)null)
    {
    }
#endif

    internal bool afuo() => IsNone();

    internal float afuv() => Width();

    internal ArrowHead afuw() => Fill();

    internal ArrowHead afuz() => Highlight();

    internal void afup(ArrowHead value) => Fill(value);

    internal void afus(ArrowHead value) => Highlight(value);

    // The line colour, as the preset renderers pass it next to the width.
    internal System.Drawing.Color afur() => ForeColor;

    internal System.Drawing.Color GetColor() => ForeColor;

    internal ArrowHead GetStartCap() => Fill();

    internal void SetStartCap(ArrowHead value) => Fill(value);

    internal ArrowHead GetEndCap() => Highlight();

    internal void SetEndCap(ArrowHead value) => Highlight(value);
}

#if MELLARIO_SHAPENODE // ShapeNode is out: nothing built constructs it
internal partial class ShapeNode
{
    internal ShapeStyle2 apvf() => Border;

    internal ShapeStyle2 GetLine() => Border;
}
#endif
