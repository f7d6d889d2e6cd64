partial class AndCondition : CssCondition, 
	ICondition
{
    public AndCondition(ICondition first, ICondition second)
    {
        this.left  = first;
        this.right = second;
    }

    public override bool Matches(MediaContext context)
    {
        // Short-circuits: the right condition is evaluated only when the left matches.
        return this.left.Matches(context) && this.right.Matches(context);
    }

    public override string ToString()
    {
        // Renders both conditions joined by the word and.
        return this.left + " and " + this.right;
    }
}
