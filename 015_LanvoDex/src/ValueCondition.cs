/*
 * Media condition on an integer that is checked against the context's metrics value.
 */
using LanvoDex.General.Paper.Css.Parser;

class ValueCondition : IntegerPropertyBase, 
	ICondition
{
    public ValueCondition(Token name, Token standardProperty) : base(name, standardProperty)
    {
        // Negative values are rejected at construction.
        if (this.GetIntValue() < 0)
            throw new UnexpectedTokenException(standardProperty);
    }

    public ValueCondition(Token name) : base(name, 0) { }

    public override bool Matches(MediaContext context)
    {
        // Zero means any positive metric matches; any other value needs an exact match, so 2
        // matches only 2.
        if (this.GetIntValue() == 0) // Greater
            return context.Metrics.GetValue() > this.GetIntValue();
        else // Equal
            return context.Metrics.GetValue() == this.GetIntValue();
    }
}
