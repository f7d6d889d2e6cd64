/*
 * Passes when a layout box's pixel amount is at most the limit, inclusive, and a negative limit
 * throws on the failure token.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LessOrEqualCondition : LengthBounds, Block2
{
	public LessOrEqualCondition(CssToken tokenDecl, CssToken failureTokenDecl) : base(tokenDecl, failureTokenDecl)
	{
		if (Limit() < 0)
			throw new CssUnexpectedTokenException(failureTokenDecl);
	}

	public override bool Test(LayoutBox3 dim)
	{
		return dim.GetDimension().GetPxAmount() <= Limit();
	}
}
