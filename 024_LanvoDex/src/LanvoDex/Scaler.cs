/*
 * Builds an HslColor from the input and scales one of its components by a factor from the base.
 */
namespace LanvoDex
{
	internal class Scaler : sprḋ
	{
		public override sprḑ Scale(sprḑ A_0)
		{
			HslColor hslColor = new HslColor(A_0);
			hslColor.ᜀ(hslColor.ᜃ() * base.ᜂ().ᜀ());
			// Pairs the input's ᜁ() with the scaled value.
			return new sprḑ(A_0.ᜁ(), hslColor.ᜁ());
		}

		protected override sprḋ CreateNew()
		{
			return new Scaler();
		}
	}
}
