/*
 * Evaluates the left term minus the right term for the same input, and renders both terms joined
 * by a separator string.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal class DifferenceFormula : FormulaBase
{
	public DifferenceFormula(FormulaTerm left, FormulaTerm right)
		: base(left, right)
	{
	}

	protected internal override double ᜀ(FormulaInput input)
	{
		return ᜁ().ᜀ(input) - ᜂ().ᜀ(input);
	}

	public override string ᜀ()
	{
		int indent = 12;
		return new StringBuilder().Append(ᜁ()).Append(PdfNamedAction.b("", indent)).Append(ᜂ())
			.ToString();
	}
}
