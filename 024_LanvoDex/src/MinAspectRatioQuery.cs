internal partial class MinAspectRatioQuery : AspectRatioBase, sprỆ
{
    public MinAspectRatioQuery(TokenReader feature, TokenReader value) : base(feature, value)
    {
        // The value token is parsed once here, and Matches compares against this stored result.
        this.nqe = new LengthParser().ᜀ(value);
    }

    public override bool Matches(sprᾁ context)
    {
        // Inclusive lower bound: passes when context.ᜈ().ᜇ() is greater than or equal to nqe.ᜇ().
        return context.ᜈ().ᜇ() >= this.nqe.ᜇ();
    }
}
