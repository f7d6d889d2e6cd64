/// <summary>
/// Overrides two base members: one forwards kyn() into the copy context's wtz() result, the other
/// returns a new PrototypeNode after passing it to kyl.
/// </summary>
internal class PrototypeNode : PrototypeBase
{
    public override void __n4e07408562bedb8b60ce05c1(CopyContext A_0) =>
        A_0.wtz().algm(kyn());
    public override PrototypeBase __n4e07408562bedb8b60ce05c1()
    {
        PrototypeNode a = new PrototypeNode();
        kyl(a);
        return a;
    }
}
