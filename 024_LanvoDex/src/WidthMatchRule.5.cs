/*
 * Width rule that matches when the first block node's width equals the container's regular size
 * width.
 */
using System.ComponentModel;
using System.Windows.Forms;

internal class WidthMatchRule : WidthRuleBase, IWidthRule
{
	public WidthMatchRule(BlockNode segment1,BlockNode segment2) : base(segment1,segment2)
	{
	}
	
	public override bool MatchesWidth(Container container)
	{
		return GetFirstNode().GetWidth() == container.GetSize().Width;
	}
}
