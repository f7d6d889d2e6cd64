/// <summary>
/// Adds 255 times the effect amount to each color's red component, keeping alpha, green and blue.
/// </summary>
internal class RedOffsetEffect : ColorEffect
{
    /// <summary>
    /// 按参数增加颜色的红色分量.
    /// </summary>
    public override ArgbColor Apply(ArgbColor color) => new ArgbColor(color.Alpha(), color.Red() + MathUtil.Round(255d * Amount().Value()), color.Green(), color.Blue());

    protected override ColorEffect Clone() => new RedOffsetEffect();
}
