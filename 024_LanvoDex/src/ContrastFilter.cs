/*
 * Adds ᜂ().ᜀ() to the value ColorComponents reads through ᜀ(), then builds a new sprṯ from A_0.ᜁ()
 * and the adjusted components.
 */
using System.Xml.Serialization;

internal class ContrastFilter : sprṫ
{
	public override sprṯ Apply(sprṯ A_0)
	{
		ColorComponents colorComponents = new ColorComponents(A_0);
		colorComponents.ᜁ(colorComponents.ᜀ() + ᜂ().ᜀ());
		return new sprṯ(A_0.ᜁ(), colorComponents.ᜁ());
	}

	protected override sprṫ Clone()
	{
		return new ContrastFilter();
	}
}
