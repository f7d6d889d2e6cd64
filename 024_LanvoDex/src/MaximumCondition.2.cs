internal partial class MaximumCondition : BinaryCondition, sprỂ
{
    public MaximumCondition(Argument left, Argument right)
        : base(left, right)
    {
        // The right argument is evaluated once, here, and Matches compares against that stored
        // result each time.
        nsc = new Evaluator().ᜀ(right);
    }

    public override bool Matches(sprώ context)
    {
        // Inclusive upper bound: a value equal to the stored result still matches.
        return context.ᜈ().ᜇ() <= nsc.ᜇ();
    }
}
