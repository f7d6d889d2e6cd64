/// <summary>
/// Yields true for a bhr only when both ᜁ checks pass.
/// </summary>
internal class AndCondition : abx
{
    public AndCondition(sprᠡ A_0, sprᠡ A_1)
        : base(A_0, A_1)
    {
    }

    internal override bool ᜀ(bhr A_0)
    {
        // Unlike &&, & runs both ᜁ calls even when the first returns false.
        return this.ᜃ().ᜁ(A_0) & this.ᜂ().ᜁ(A_0);
    }

    internal override string ᜀ()
    {
        return this.ᜃ().ToString() + this.ᜂ().ToString();
    }
}
