/*
 * Width feature that matches a candidate when its value, read as a number, equals the device
 * width.
 */
namespace FenteRa
{
	internal class InlineLayoutRule : LayoutElementBase2, IMediaFeature
	{
		public InlineLayoutRule(TokenReader name, TokenReader value)  : base(name, value)
		{
		}

		public override bool IsWidthEqual(Candidate candidate)
		{
			return base.GetValue().AsNumber() == candidate.GetDevice().Width;
		}
	}
}
