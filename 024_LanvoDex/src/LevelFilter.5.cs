/// <summary>
/// Keeps the first three components and replaces the fourth with the parameter value multiplied by
/// 255, converted through NumberConverter.ToByte.
/// </summary>
internal class LevelFilter : ColorFilter
{
    #region Overrides of ColorFilter

    public override ColorValue Apply(ColorValue A_0)
    {
        return new ColorValue(A_0.GetFirst(), A_0.GetSecond(), A_0.GetThird(), NumberConverter.ToByte(255d * GetParameter().GetValue()));
    }

    protected override ColorFilter CreateInstance()
    {
        return new LevelFilter();
    }

    #endregion
}
