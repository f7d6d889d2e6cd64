/// <summary>
/// Scales an item's size by the settings factor and rounds it; CreateInstance returns a new
/// ScaleTransform.
/// </summary>
internal class ScaleTransform : Transform
{
    public override TransformItem Scale(TransformItem A_0)
    {
        // Returns a new item and keeps the other three values; e.g. size 10 with factor 1.5 gives
        // Round(15).
        return new TransformItem(A_0.GetFirst(), A_0.GetSecond(), MathUtil.Round(A_0.GetSize() * GetSettings().GetFactor()), A_0.GetFourth());
    }
    protected override Transform CreateInstance()
    {
        return new ScaleTransform();
    }
    public ScaleTransform()
    {
    }
}
