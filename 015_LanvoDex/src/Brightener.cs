internal class Brightener : ITransformer
{
    public override Area Apply(Area A_0)
    {
        return new Area(A_0.Component1(), A_0.Component2(), A_0.Component3(), A_0.Component4() + AngleMath.Normalize(255.0 * this.Argument().Value()));
    }

    protected override ITransformer Create()
    {
        return new Brightener();
    }
}
