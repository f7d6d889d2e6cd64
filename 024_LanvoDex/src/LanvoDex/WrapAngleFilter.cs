/*
 * Adds 0.5 to the AngleValue component and subtracts 1.0 when the sum exceeds 1.0, so 0.75 becomes
 * 0.25.
 */
namespace LanvoDex
{
	internal class WrapAngleFilter : BaseFilter
	{
		public override sprṮ ApplyWrap(sprṮ A_0)
		{
			AngleValue ã = new AngleValue(A_0);
			double èd = ã.ᜂ() + 0.5;
			if (èd > 1.0)
			{
				èd -= 1.0;
			}
			ã.ᜂ(èd);
			return ã.ᜁ();
		}

		public override IFilter Clone()
		{
			return new WrapAngleFilter();
		}
	}
}
