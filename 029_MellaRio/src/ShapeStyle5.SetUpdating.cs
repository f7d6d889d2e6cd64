// Written from its caller: the shape-to-image converter (ImageRecordFactory FillStyle) hands the
// drawing's IsUpdating flag to the shape it renders, next to its style, fill and outline. No built ShapeStyle5 member or
// twin holds it (low confidence about its meaning); it is kept here as the converter gives it.
internal partial class ShapeStyle5
{
    private bool updating;

    internal void SetUpdating(bool value)
    {
        updating = value;
    }
}
