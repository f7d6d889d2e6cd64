// Written from its callers (MR54): the fill settings of a ShapeNode are an ElementStyle2, as for its twins LayoutItem and ShapeStyle5.
internal partial class ElementStyle2
{
    internal ElementStyle2(ShapeNode node) : this((ShapeStyle5)null)
    {
    }
}
