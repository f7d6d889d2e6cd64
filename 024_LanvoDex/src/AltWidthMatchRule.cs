/*
 * Width rule that compares the first block node's width against the container's alternate size.
 */
using System.ComponentModel;
using System.Windows.Forms;

internal class AltWidthMatchRule : WidthRuleBase, IWidthRule
{
	public AltWidthMatchRule(BlockNode segment1,BlockNode segment2) : base(segment1,segment2)
	{
	}
	
	public override bool MatchesAltWidth(Container container)
	{
		// Requires exact equality, so any difference fails the match.
		return GetFirstNode().GetWidth() == container.GetAltSize().Width;
	}
}
