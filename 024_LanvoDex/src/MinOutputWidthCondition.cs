/*
 * Matches when the output width is at most the dimension value. For example, a value of 600 with
 * an output width of 500 matches.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class MinOutputWidthCondition : ComparableCondition
{
	public MinOutputWidthCondition(CssNode featureNode, CssNode valueNode) : base (featureNode, valueNode)
	{
	}
	public override bool Matches (IMediaContext context)
	{
		return context.GetOutputSize ().Width <= this.GetDimension ().GetValue ();
	}
}
