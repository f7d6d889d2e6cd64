/*
 * Builds a new color from the input, raising its third component by a scaled amount.
 */
namespace LanvoDex
{
	internal class ColorTintEffect : sprώ
	{
		public override Color Apply(Color A_0)
		{
			// The amount added is 255 times ᜂ().ᜀ(), converted by ByteConverter.ᜂ.
			return new Color(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ() + ByteConverter.ᜂ(((255.0 * ᜂ().ᜀ()))), A_0.ᜄ());
		}
		protected override sprώ CreateInstance()
		{
			return new ColorTintEffect();
		}
	}
}
