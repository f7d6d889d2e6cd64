/*
 * Returns a copy of the input whose third component is scaled by the base class's factor.
 */
namespace LanvoDex
{
	internal class ScaleFilter2 : sprṩ
	{
		public override sprṮ ApplyTransform(sprṮ A_0)
		{
			return new sprṮ(A_0.ᜁ(), A_0.ᜃ(), ByteConverter.ᜂ(A_0.ᜆ() * base.ᜂ().ᜀ()), A_0.ᜄ());
		}

		protected override sprṩ CreateInstance()
		{
			return new ScaleFilter2();
		}
	}
}
