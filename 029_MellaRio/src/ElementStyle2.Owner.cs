// Rest of ElementStyle2 (src/ElementStyle2.cs, the fill settings of a ShapeStyle5), written from its callers: the names
// the preset shape renderers and the drawing reader use for "no fill" (HasCustomStyle), the colour (tint), the
// brush builder (border) and the automatic flag (enabled).
using System;
using System.Drawing;

internal partial class ElementStyle2
{
#if MELLARIO_LAYOUTITEM // LayoutItem is out: nothing built constructs it
    // The shape item whose fill this is, when the settings belong to a LayoutItem rather than a ShapeStyle5.
    private LayoutItem owner;

    internal ElementStyle2(LayoutItem owner)
    {
        this.tint = Color.Empty;
        this.owner = owner;
    }

    internal LayoutItem Owner()
    {
        return owner;
    }
#endif

    internal bool IsNone()
    {
        return HasCustomStyle();
    }

    internal bool absu()
    {
        return HasCustomStyle();
    }

    internal bool IsNoFill()
    {
        return HasCustomStyle();
    }

    internal bool IsEmpty()
    {
        return HasCustomStyle();
    }

    internal void SetAutomatic(bool value)
    {
        SetEnabled(value);
    }

    internal Color GetColor()
    {
        return GetTint();
    }

    internal void SetColor(Color value)
    {
        SetTint(value);
    }

    internal BrushBuilder2 GetBrushBuilder()
    {
        return GetBorder();
    }

    internal void SetBrushBuilder(BrushBuilder2 value)
    {
        SetBorder(value);
    }
}
