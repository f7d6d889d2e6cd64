/// <summary>
/// Multiplies A_0.ᜁ() by ᜂ().ᜀ(), passes the product through sprỘ.ᜂ, and pairs it with A_0.
/// </summary>
class ProductEvaluator : cu
{
    public override tq ᜀ(tq A_0)
    {
        return new tq(sprỘ.ᜂ(A_0.ᜁ() * ᜂ().ᜀ()), A_0);
    }

    protected override cu ᜀ()
    {
        return new ProductEvaluator();
    }
}
