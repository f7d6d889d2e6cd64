/*
 * Accepts a candidate by comparing its node's position with a non-negative number held by the base
 * class.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class NumericMatchCondition : NumericConditionBase, IAcceptor
{
    /// <summary>
    /// A negative number is rejected at construction and reported against the value token.
    /// </summary>
    public NumericMatchCondition(CssToken nameToken, CssToken valueToken)
        : base(nameToken, valueToken)
    {
        if (this.GetNumber() < 0)
        {
            throw new ParseException2(valueToken);
        }
    }

    public NumericMatchCondition(CssToken nameToken)
        : base(nameToken, 0)
    {
    }
    public override bool Matches(Candidate candidate)
    {
        // Zero matches any position above 0; a number like 3 matches position 3 only.
        if (this.GetNumber() == 0)
        {
            return candidate.GetNode().GetPosition() > this.GetNumber();
        }
        return candidate.GetNode().GetPosition() == this.GetNumber();
    }
}
