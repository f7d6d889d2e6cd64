/// <summary>
/// Sets the third colour component to the filter parameter times 255, clamped to a byte, and keeps
/// the other three; CreateCopy returns a new ByteChannelFilter.
/// </summary>
internal class ByteChannelFilter : ColorFilter
{
    public override FilterColor Apply(FilterColor A_0)
    {
        return new FilterColor(A_0.GetFirst(), A_0.GetSecond(), ColorConvert.ClampToByte(255.0 * GetParameter().GetValue()), A_0.GetFourth());
    }

    #region Helpers
    protected override ColorFilter CreateCopy()
    {
        return new ByteChannelFilter();
    }
    #endregion
}
