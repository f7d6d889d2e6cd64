/// <summary>
/// Builds a new aao from the input, adding aki.ᜂ(255 × ᜃ().ᜀ()) to its ᜁ value.
/// </summary>
internal class RandomOffsetOperation : dz
{

    public override aao ᜀ(aao A_0)
    {
        return new aao(A_0.ᜁ() + aki.ᜂ(255d * ᜃ().ᜀ()), A_0);
    }
    
    protected override dz ᜀ()
    {
        // The class has no fields, so a new instance needs no copied state.
        return new RandomOffsetOperation();
    }
}
