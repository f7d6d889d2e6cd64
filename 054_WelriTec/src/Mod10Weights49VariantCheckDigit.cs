/// <summary>
/// Uses Mod10Weights49CheckDigit's 4-and-9 calculation unchanged, passing the code through.
/// </summary>
internal class Mod10Weights49VariantCheckDigit : Mod10Weights49CheckDigit
{
    public Mod10Weights49VariantCheckDigit(string _Code) : base(_Code)
    {
    }
}
