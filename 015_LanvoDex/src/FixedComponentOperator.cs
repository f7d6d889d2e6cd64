/// <summary>
/// Returns the input color with its third component replaced by AngleMath.ᜂ of 255 times
/// this.ᜂ().ᜀ().
/// </summary>
internal class FixedComponentOperator : sprᵱ
{
    public override ColorValue Apply(ColorValue A_0) =>
        new ColorValue(A_0.ᜁ(), A_0.ᜃ(), AngleMath.ᜂ(255.0 * this.ᜂ().ᜀ()), A_0.ᜄ());

    protected override sprᵱ Clone() =>
        new FixedComponentOperator();
}
