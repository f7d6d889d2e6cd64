/*
 * Holds a measure as text: either a double formatted by InvariantConvert, or a given string, with
 * a fixed string from PdfNamedAction.DecryptString used when sprᾘ.IsNotNullOrEmpty rejects the
 * input. Both Evaluate methods reparse that text against the context on every call.
 */
using LanvoDex.Actions;

internal class MeasureValue
{
	private readonly string text;

	internal MeasureValue(double A_0)
	{
		text = InvariantConvert.FormatDoubleWithSixPattern(A_0);
	}

	internal MeasureValue(string A_0)
	{
		int num = 3;
		if (!sprᾘ.IsNotNullOrEmpty(A_0))
		{
			text = PdfNamedAction.DecryptString("", num);
		}
		else
		{
			text = A_0;
		}
	}

	internal string Text
	{
		get { return text; }
	}

	internal double Evaluate(EvaluationContext A_0)
	{
		return OperandParser.Parse(text, A_0);
	}

	internal double EvaluateRounded(EvaluationContext A_0)
	{
		return Units.DegreesFromAngleUnits(Evaluate(A_0));
	}
}
