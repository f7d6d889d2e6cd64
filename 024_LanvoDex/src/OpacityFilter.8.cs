/*
 * Builds a new color from A_0 and a value of 255 times ᜂ().ᜀ(), passed through sprᾉ.ᜂ.
 */
using System.Resources;
internal class OpacityFilter : ColorFilter
{
	public override Color ApplyOpacity(Color A_0)
	{
		return new Color(sprᾉ.ᜂ(255.0 * ᜂ().ᜀ()), A_0);
	}

	protected override ColorFilter Clone()
	{
		return new OpacityFilter();
	}
}
