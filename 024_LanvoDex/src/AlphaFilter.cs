/// <summary>
/// Builds a new AlignmentMode that keeps the input's first three components and replaces the fourth
/// with MathUtil.aiya of aaog() times ile().aifb().
/// </summary>
internal class AlphaFilter : ColorFilter
{
    public override AlignmentMode __n4e07408562bedb8b60ce05c1(AlignmentMode color)
    {
        return new AlignmentMode(color.aaod(), color.aaoe(), color.aaof(), MathUtil.aiya(color.aaog() * ile().aifb()));
    }
    protected override ColorFilter __n4e07408562bedb8b60ce05c1()
    {
        // Returns a new instance rather than this one.
        return new AlphaFilter();
    }
}
