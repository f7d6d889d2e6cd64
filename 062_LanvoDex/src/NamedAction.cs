/*
 * Holds one operand as text, built either from a formatted double or from a string, and parses it
 * against an evaluation context when measured.
 */
using LanvoDex.Actions;

internal class NamedAction
{
	private readonly string text;

	internal string Text
	{
		get
		{
			return text;
		}
	}

	internal NamedAction(double value)
	{
		text = InvariantConvert.FormatDoubleWithSixPattern(value);
	}

	internal NamedAction(string value)
	{
		int key = 4;
		// A null or empty string is not stored; the text comes from PdfNamedAction.DecryptString
		// instead.
		if (!CommonUtils.IsNotNullOrEmpty(value))
		{
			text = PdfNamedAction.DecryptString("", key);
			return;
		}
		text = value;
	}

	internal double Measure(EvaluationContext context)
	{
		// Parsing happens on every call, so the result can change with the context passed in.
		return OperandParser.Parse(text, context);
	}
}
