/*
 * Matches only when the dimension value equals the viewport width exactly. MinWidthCondition and
 * MaxWidthCondition reuse this construction and override only Matches.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class ExactWidthCondition : DimensionCondition, IMediaCondition
{
	public ExactWidthCondition (CssNode featureNode, CssNode valueNode) : base (featureNode, valueNode)
	{
	}
	public override bool Matches (IMediaContext context)
	{
		return this.GetDimension ().GetValue () == context.GetViewportSize ().Width;
	}
}
