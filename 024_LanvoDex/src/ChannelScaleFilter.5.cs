/// <summary>
/// Multiplies the second colour component by the filter parameter, clamps the product to a byte,
/// and keeps the other three components; CreateCopy returns a new ChannelScaleFilter.
/// </summary>
internal class ChannelScaleFilter : ColorFilter
{
    public override FilterColor Apply(FilterColor A_0)
    {
        return new FilterColor(A_0.GetFirst(), ColorConvert.ClampToByte(A_0.GetSecond() * GetParameter().GetValue()), A_0.GetThird(), A_0.GetFourth());
    }

    #region Helpers
    protected override ColorFilter CreateCopy()
    {
        return new ChannelScaleFilter();
    }
    #endregion
}
