/// <summary>
/// Builds a new Extent that keeps the first, second and fourth parts and replaces the third with
/// ColorMath.ToByte of 255 times the source value.
/// </summary>
class AlphaFilter : Filter
{
    public override Extent ApplyFilter(Extent A_0)
    {
        // A source value of 0.5 passes 127.5 to ColorMath.ToByte.
        return new Extent(A_0.GetFirst(), A_0.GetSecond(), ColorMath.ToByte(255d * GetSource().GetValue()), A_0.GetFourth());
    }
    protected override Filter CreateInstance()
    {
        return new AlphaFilter();
    }
    public AlphaFilter()
	{
	}
}
