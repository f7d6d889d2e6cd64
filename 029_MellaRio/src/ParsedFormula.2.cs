/*
 * Pairs a formula owner with its token list, which starts empty with capacity 4.
 */
using System.Collections;

internal partial class ParsedFormula
{
	private FormulaOwner owner;
	private ArrayList tokens;
	public ParsedFormula(FormulaOwner A_0)
	{
		owner = A_0;
		tokens = new ArrayList(4);
	}

	public ParsedFormula(FormulaOwner A_0, ArrayList A_1)
	{
		owner = A_0;
		if (A_1 != null)
		{
			// Clone makes a shallow copy: the list is separate, the tokens are shared.
			tokens = (ArrayList)A_1.Clone();
		}
		else
		{
			tokens = new ArrayList(4);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FormulaOwner Owner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArrayList Tokens()
	{
		return tokens;
	}
}
