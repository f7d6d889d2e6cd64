/*
 * Color filter that keeps color.ᜁ(), ᜃ() and ᜇ() and replaces the last component with color.ᜄ()
 * times the filter factor this.ᜂ().ᜀ(), passed through ColorMath.ᜂ.
 */
using LanvoDex.General.Paper.Drawing;
using System.Drawing.Drawing2D;

namespace LanvoDex.General.Paper.Css.Parser.Filter
{
	internal class ScaleOperation : ColorFilter
	{
		public override ArgbColor Transform(ArgbColor color)
		{
			return new ArgbColor(color.ᜁ(), color.ᜃ(), color.ᜇ(), ColorMath.ᜂ(color.ᜄ() * this.ᜂ().ᜀ()));
		}

		protected override ColorFilter Clone()
		{
			return new ScaleOperation();
		}
	}
}
