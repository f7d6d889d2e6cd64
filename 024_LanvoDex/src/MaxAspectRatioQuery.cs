internal partial class MaxAspectRatioQuery : AspectRatioBase, sprỆ
{
    public MaxAspectRatioQuery(TokenReader feature, TokenReader value) : base(feature, value)
    {
        // The value token is parsed once here, and Matches compares against this stored result.
        this.nqf = new LengthParser().ᜀ(value);
    }

    public override bool Matches(sprᾁ context)
    {
        // Inclusive upper bound: passes when context.ᜈ().ᜇ() is less than or equal to nqf.ᜇ().
        return context.ᜈ().ᜇ() <= this.nqf.ᜇ();
    }
}
