using System;
using LanvoDex.Actions;

/// <summary>
/// Stores three operand expressions from an array. Evaluate parses each one against the context and
/// combines them through the blend that was passed in, such as ScaleBlend.
/// </summary>
internal class TernaryFunction : ActionBase2
{
	private readonly IBlend blend;

	private readonly string firstValue;

	private readonly string secondValue;

	private readonly string thirdValue;

	public string FirstValue()
	{
		return firstValue;
	}

	public string SecondValue()
	{
		return secondValue;
	}

	public string ThirdValue()
	{
		return thirdValue;
	}

	public TernaryFunction(string[] operands, IBlend blend)
	{
		int num = 15;
		// Entry 0 is not stored, so at least four entries are needed and fewer throw; the three
		// values come from positions 1 to 3.
		if (operands.Length < 4)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("\u007f> ? \u0016\u0010& \u0002+", num), PdfNamedAction.DecryptString("\u007f>o=\u0012=\u0015,\u0010=\u0012* \u0013\u0010!\u0007r\u0001/\r \u0012=\u0012* \u0013\u0010!\u0007T\u007f\u000b+\u0017\"@-\u0003./%; \b<FXFLZ\"@&\u000b9\r-FCFLm\\i,\u00072F%.5", num));
		}
		firstValue = operands[1];
		secondValue = operands[2];
		thirdValue = operands[3];
		this.blend = blend;
	}

	public double Evaluate(EvaluationContext context)
	{
		// The operands are parsed and passed to the blend in order, so with ScaleBlend the result
		// is the first times the second, divided by the third.
		double val = OperandParser.Parse(FirstValue(), context);
		double val2 = OperandParser.Parse(SecondValue(), context);
		double val3 = OperandParser.Parse(ThirdValue(), context);
		return blend.Blend(val, val2, val3);
	}
}
