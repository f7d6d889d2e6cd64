internal class ScaleOperator : sprᵱ
{
    public override ColorValue Apply(ColorValue A_0)
    {
        return new ColorValue(A_0.ᜁ(), AngleMath.ᜂ(A_0.ᜃ() * this.ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
    }

    protected override sprᵱ Clone() =>
        new ScaleOperator();
}
