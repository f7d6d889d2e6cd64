/*
 * Returns a copy of A_0 whose fourth component becomes 255 × ᜂ().ᜀ(), passed through spr᳷.ᜂ.
 */
using System.Xml.Serialization;

internal class BlueFilter : sprṫ
{
	public override sprṯ Apply(sprṯ A_0)
	{
		return new sprṯ(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), spr᳷.ᜂ(255.0 * ᜂ().ᜀ()));
	}

	protected override sprṫ Clone()
	{
		return new BlueFilter();
	}
}
