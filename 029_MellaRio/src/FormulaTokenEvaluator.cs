/// <summary>
/// Turns a formula made of exactly one constant token into a plain value. Null, empty or
/// multi-token arrays and any other token kind yield null, and the sheet argument is passed along
/// but not read.
/// </summary>
internal class FormulaTokenEvaluator
{
	public object EvaluateTokens(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens, MellaRio.Core.IWorksheet sheet)
	{
		if (tokens == null)
		{
			return null;
		}
		switch (tokens.Length)
		{
		case 1:
			break;
		case 0:
			return null;
		default:
			return null;
		}
		MellaRio.Core.Parser.Biff_Records.Formula.Ptg token = tokens[0];
		return EvaluateToken(token, sheet);
	}

	public FormulaTokenEvaluator()
	{
	}

	private object EvaluateToken(MellaRio.Core.Parser.Biff_Records.Formula.Ptg token, MellaRio.Core.IWorksheet sheet)
	{
		object result = null;
		switch (token.TokenCode)
		{
		case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tStringConstant:
			result = (token as PtgString).aerr();
			break;
		case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tBoolean:
			result = (token as BooleanPtg).GetValue();
			break;
		case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tInteger:
			// The cast to double makes integer constants come back boxed like number constants, so
			// 5 becomes 5.0.
			result = (double)(token as PtgInteger).avgz();
			break;
		case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tNumber:
			result = (token as PtgNumber).ahcl();
			break;
		}
		return result;
	}
}
