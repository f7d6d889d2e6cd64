/*
 * Brightens only the green channel of a colour by the effect's amount, keeping alpha, red and
 * blue.
 */
using System.Runtime.CompilerServices;


using System.IO.IsolatedStorage;

using System.Printing;


internal class ChannelBoostEffect : ColorEffect {
	public override Color Apply(Color color) {
		// A fraction of 0.5 adds 255 × 0.5 = 127.5, passed through MathUtil.Round, to green.
		return new Color(color.GetAlpha(), color.GetRed(), color.GetGreen() + MathUtil.Round(255d * GetAmount().GetFraction()), color.GetBlue());
	}

	protected override ColorEffect CreateInstance() {
		return new ChannelBoostEffect();
	}
}
