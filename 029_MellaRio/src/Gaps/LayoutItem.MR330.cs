// Rest of LayoutItem (src/LayoutItem.cs), as its twin ShapeStyle5 holds it: the flip mode (FlipMode: 1 none, 2 mirrored
// top to bottom, 3 both ways, 4 mirrored left to right), which the bounds helpers and the preset renderers read also as
// aoop and Direction, and the hashed names the renderers use for the owning group (aoor) and swapOnRotation (aoos).
internal partial class LayoutItem
{
    internal int FlipMode;

    internal int aoop
    {
        get { return FlipMode; }
    }

    internal int Direction
    {
        get { return FlipMode; }
    }

    internal LayoutItem aoor
    {
        get { return linkedItem; }
    }

    internal bool aoos
    {
        get { return swapOnRotation; }
    }
}
