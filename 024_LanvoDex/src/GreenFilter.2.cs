/*
 * Returns a copy of A_0 whose second component becomes 255 × ᜂ().ᜀ(); for example, 0.5 gives 127.5
 * before spr᳷.ᜂ.
 */
using System.Xml.Serialization;

internal class GreenFilter : sprṫ
{
	public override sprṯ Apply(sprṯ A_0)
	{
		return new sprṯ(A_0.ᜁ(), spr᳷.ᜂ(255.0 * ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
	}

	protected override sprṫ Clone()
	{
		return new GreenFilter();
	}
}
