/*
 * Same width test, but it compares against the candidate's viewport width rather than its device
 * width.
 */
namespace FenteRa
{
	internal class LayoutRuleBase : LayoutElementBase2, IMediaFeature
	{
		public LayoutRuleBase(TokenReader name, TokenReader value)  : base(name, value)
		{
		}

		public override bool IsWidthEqual(Candidate candidate)
		{
			return base.GetValue().AsNumber() == candidate.GetViewport().Width;
		}
	}
}
