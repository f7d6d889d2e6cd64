// Rest of ShapeStyle2 (src/ShapeStyle2.cs, the line settings of a ShapeStyle5), written from its callers: the names
// the preset shape renderers use for "no line" (IsVisible), the line width (Scale) and the head/tail arrows
// (Fill/Border/Style at the start, Highlight/Frame/Shadow at the end, as CapRenderer.ApplyLineCaps reads them).
using System;

internal partial class ShapeStyle2
{
    internal bool IsNone()
    {
        return IsVisible;
    }

    internal bool aihl()
    {
        return IsVisible;
    }

    internal bool IsNoLine()
    {
        return IsVisible;
    }

    internal bool IsEmpty()
    {
        return IsVisible;
    }

    internal float GetWeight()
    {
        return Scale();
    }

    internal float aihs()
    {
        return Scale();
    }

    internal float GetWidth()
    {
        return Scale();
    }

    internal float Width()
    {
        return Scale();
    }

    internal float Weight()
    {
        return Scale();
    }

    internal StateKind GetHeadKind()
    {
        return Fill();
    }

    internal StateKind BeginArrow()
    {
        return Fill();
    }

    internal StateKind aiht()
    {
        return Fill();
    }

    internal void SetHeadKind(StateKind value)
    {
        Fill(value);
    }

    internal void aihm(StateKind value)
    {
        Fill(value);
    }

    internal AlignmentMode aihu()
    {
        return Border();
    }

    internal ArrowStyle2 aihv()
    {
        return Style();
    }

    internal StateKind GetTailKind()
    {
        return Highlight();
    }

    internal StateKind EndArrow()
    {
        return Highlight();
    }

    internal StateKind aihw()
    {
        return Highlight();
    }

    internal void SetTailKind(StateKind value)
    {
        Highlight(value);
    }

    internal void aihp(StateKind value)
    {
        Highlight(value);
    }

    internal AlignmentMode aihx()
    {
        return Frame();
    }
}
