// The line settings of a LayoutItem are a ShapeStyle2 (LayoutItem.PaddingCalc, the slot of ShapeStyle5.Padding in the
// twin rendering), under the names LayoutItem and its preset renderers call: aiey() no line and aiff() line width
// (OrientedGauge.cs:203-206 reads aiey()/aiff() where the twin OrientedShape3.cs:182-185 reads IsNone()/Width()).
internal partial class ShapeStyle2
{
    // An item's line settings have no ShapeStyle5 owner (the owner is only kept, never read).
    internal ShapeStyle2(LayoutItem item) : this((ShapeStyle5)null)
    {
    }

    internal bool aiey() => IsNone();

    internal float aiff() => Width();
}
