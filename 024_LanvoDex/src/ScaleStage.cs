/// <summary>
/// Builds a new sprṹ from the input, with spr᳹.ᜂ(255 × ᜂ().ᜀ()) as its second argument.
/// </summary>
internal class ScaleStage : sprṴ
{
    public override sprṹ Apply(sprṹ A_0)
    {
        return new sprṹ(A_0.ᜁ(), spr᳹.ᜂ(255d * ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
    }

    protected override sprṴ Clone()
    {
        return new ScaleStage();
    }
}
