/*
 * Rotates a colour's hue by the amount's value in degrees through an HSL conversion, keeping the
 * original alpha.
 */
using System.Runtime.CompilerServices;


using System.IO.IsolatedStorage;

using System.Printing;


internal class HueShiftEffect : AmountEffect {
	[SpecialName]
	public EffectAmount GetAmount() {
		return amount;
	}

	[SpecialName]
	public void SetAmount(EffectAmount value) {
		amount = value;
	}

	public override Color Apply(Color color) {
		HslColor hsl = new HslColor(color);
		// The degree value is divided by 360 to put it on HslColor's hue scale, so 90 adds 0.25.
		hsl.SetHue(hsl.GetHue() + GetAmount().GetValue() / 360d);
		return new Color(color.GetAlpha(), hsl.ToColor());
	}

	public override Effect Clone() {
		HueShiftEffect copy = new HueShiftEffect();
		copy.SetAmount(GetAmount());
		return copy;
	}

	public HueShiftEffect() {
		amount = new EffectAmount();
	}
}
