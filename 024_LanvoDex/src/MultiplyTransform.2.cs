/// <summary>
/// Transform multiplies A_0.ᜁ() by base.ᜂ().ᜀ(), passes the product through spr᳷.ᜂ and wraps it
/// with A_0 in a new sprṹ, while CreateInstance yields a fresh MultiplyTransform.
/// </summary>
internal class MultiplyTransform : sprṴ
{
    public override sprṹ Transform(sprṹ A_0)
    {
        return new sprṹ(spr᳷.ᜂ(A_0.ᜁ() * base.ᜂ().ᜀ()), A_0);
    }

    protected override sprṴ CreateInstance()
    {
        return new MultiplyTransform();
    }
}
