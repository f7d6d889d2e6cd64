/// <summary>
/// Raises a color's alpha by 255 times the effect parameter, converted with ColorMath.ToInt, and
/// keeps its other channels from the input color.
/// </summary>
internal class Tint : ColorEffect
{
    #region 基础方法

    public override ArgbColor Transform(ArgbColor A_0)
    {
        return new ArgbColor(A_0.GetAlpha() + ColorMath.ToInt(255d * GetParameter().GetValue()), A_0);
    }

    protected override ColorEffect Clone()
    {
        return new Tint();
    }

    #endregion
}
