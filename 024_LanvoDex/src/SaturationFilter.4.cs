/*
 * Hands ᜂ().ᜀ() straight to ColorComponents.ᜁ with no term from A_0, then builds a new sprṯ from
 * A_0.ᜁ() and the components.
 */
using System.Xml.Serialization;

internal class SaturationFilter : sprṫ
{
	public override sprṯ Apply(sprṯ A_0)
	{
		ColorComponents colorComponents = new ColorComponents(A_0);
		colorComponents.ᜁ(ᜂ().ᜀ());
		return new sprṯ(A_0.ᜁ(), colorComponents.ᜁ());
	}

	protected override sprṫ Clone()
	{
		return new SaturationFilter();
	}
}
