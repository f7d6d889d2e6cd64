/*
 * Tests whether a layout box's pixel amount equals a limit.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ExactValueCondition : LengthBounds, Block2
{
	public ExactValueCondition(CssToken tokenDecl, CssToken failureTokenDecl) : base(tokenDecl, failureTokenDecl)
	{
		// A negative limit is reported on the failure token.
		if (Limit() < 0)
			throw new CssUnexpectedTokenException(failureTokenDecl);
	}

	public ExactValueCondition(CssToken tokenDecl) : base(tokenDecl, 0)
	{
	}

	public override bool Test(LayoutBox3 dim)
	{
		// A limit of 0, as set by the single-token constructor, matches any positive amount
		// instead, so 0 px fails and 5 px passes.
		if (Limit() == 0)
			return dim.GetDimension().GetPxAmount() > Limit();
		return dim.GetDimension().GetPxAmount() == Limit();
	}
}
