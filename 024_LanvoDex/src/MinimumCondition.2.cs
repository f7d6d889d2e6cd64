internal partial class MinimumCondition : BinaryCondition, sprỂ
{
    public MinimumCondition(Argument left, Argument right)
        : base(left, right)
    {
        // The right argument is evaluated once, here, and Matches compares against that stored
        // result each time.
        nsb = new Evaluator().ᜀ(right);
    }

    public override bool Matches(sprώ context)
    {
        // Inclusive lower bound: a value equal to the stored result still matches.
        return context.ᜈ().ᜇ() >= nsb.ᜇ();
    }
}
