/*
 * Matches when the viewport width is at most the dimension value. For example, a value of 600 with
 * a 500-wide viewport matches, but an 800-wide one does not.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class MinWidthCondition : ExactWidthCondition
{
	public MinWidthCondition(CssNode featureNode, CssNode valueNode) : base (featureNode, valueNode)
	{
	}
	public override bool Matches (IMediaContext context)
	{
		return context.GetViewportSize ().Width <= this.GetDimension ().GetValue ();
	}
}
