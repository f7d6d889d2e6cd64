/*
 * Builds a new font value that keeps three parts of the input and multiplies its ᜄ() by ᜂ().ᜀ().
 */
using LanvoDex;
using LanvoDex.Exporting.Text;
using LanvoDex.General;
using LanvoDex.Graphics;

namespace LanvoDex
{
	internal class FontScaleTransform : sprṳ
	{
		public override sprṸ Scale(sprṸ font)
		{
			return new sprṸ(font.ᜁ(), font.ᜃ(), font.ᜆ(), spr᳸.ᜂ(font.ᜄ() * ᜂ().ᜀ()));
		}

		protected override sprṳ CreateEmpty()
		{
			return new FontScaleTransform();
		}
	}
}
