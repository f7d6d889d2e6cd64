/// <summary>
/// Adds 0.5 to the pair's value and subtracts one when the result exceeds 1, so 0.7 becomes 0.2 and
/// 0.3 becomes 0.8.
/// </summary>
internal class WrapValueFilter : FloatFilter
{
    public override Pair Apply(Pair value)
    {
        PairValue adapter = new PairValue(value);
        double shifted = adapter.GetValue() + 0.5;
        if (shifted > 1d)
        {
            shifted--;
        }
        adapter.SetValue(shifted);
        return adapter.ToPair();
    }

    public override ValueFilter CreateNew()
    {
        return new WrapValueFilter();
    }

    public WrapValueFilter()
    {
    }
}
