/// <summary>
/// Stores p1 as length and v as minor. IsSingleCell is true only for length 3 with minor 0, and the
/// text breaker is one SegmentTable2 built from length, minor and the inherited major and width.
/// </summary>
internal class SpecialSpan : ContainerBase
{
    public SpecialSpan(CharacterSet element, int p0, int p1, int v) : base(element, p0)
    {
        this.length = p1;
        this.minor = v;
    }

    public override bool IsSingleCell()
    {
        return this.length == 3 && this.minor == 0;
    }

    protected override Record2[] CreateTextBreaker()
    {
        return new
        Record2[] { new SegmentTable2(this.length, this.minor, this.major, this.width) }
        ;
    }
}
