/*
 * Matches when the viewport width is at least the dimension value. For example, a value of 600
 * with an 800-wide viewport matches.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class MaxWidthCondition : ExactWidthCondition
{
	public MaxWidthCondition(CssNode featureNode, CssNode valueNode) : base (featureNode, valueNode)
	{
	}
    public override bool Matches (IMediaContext context)
	{
		return this.GetDimension ().GetValue () <= context.GetViewportSize ().Width;
	}
}
