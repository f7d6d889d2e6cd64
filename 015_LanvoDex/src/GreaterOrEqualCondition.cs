/*
 * Passes when a layout box's pixel amount is at least the limit, and a negative limit is refused
 * at construction.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GreaterOrEqualCondition : LengthBounds, Block2
{
	public GreaterOrEqualCondition(CssToken tokenDecl, CssToken failureTokenDecl) : base(tokenDecl, failureTokenDecl)
	{
		if (Limit() < 0)
			throw new CssUnexpectedTokenException(failureTokenDecl);
	}

	public override bool Test(LayoutBox3 dim)
	{
		return dim.GetDimension().GetPxAmount() >= Limit();
	}

}
