/*
 * Builds a new color, keeping three of the input's components and setting the second from this
 * effect.
 */
using LanvoDex.Exporting.XPS.Schema;
using System.Runtime.CompilerServices;

internal class OpacityEffect : sprṴ
{
	public override sprṹ Apply(sprṹ color)
	{
		// For example, a value of 0.5 from this.ᜂ().ᜀ() becomes 127.5 before spr᳸.ᜂ is applied.
		return new sprṹ(color.ᜁ(), spr᳸.ᜂ(255.0 * this.ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
	}

	protected override sprṴ Duplicate()
	{
		// Nothing from this instance is passed to the new one.
		return new OpacityEffect();
	}
}
