/*
 * Color filter that builds a new color from the original, passing the product of color.ᜁ() and the
 * filter factor this.ᜂ().ᜀ() through ColorMath.ᜂ.
 */
using LanvoDex.General.Paper.Drawing;


namespace LanvoDex.General.Paper.Css.Parser.Filter
{
	internal class AlphaScaleOperation : ColorFilter
	{
		public override ArgbColor Transform(ArgbColor color)
		{
			return new ArgbColor(ColorMath.ᜂ(color.ᜁ() * this.ᜂ().ᜀ()), color);
		}

		protected override ColorFilter Clone()
		{
			return new AlphaScaleOperation();
		}
	}
}
