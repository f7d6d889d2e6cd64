/// <summary>
/// Extends the rectangular area with an AreaTag supplied at construction.
/// </summary>
internal class LabeledRectangleArea : RectangleArea
{
    internal AreaTag tag;

    internal LabeledRectangleArea(CellRange5 rng, AreaTag areaTag) : base(rng)
    {
        tag = areaTag;
    }
}
