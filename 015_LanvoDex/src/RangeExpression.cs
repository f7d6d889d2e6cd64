/*
 * Applies a binary function to two operands taken from the second and third arguments. Each
 * operand is resolved as a number or a variable at evaluation time.
 */
using System;
using LanvoDex.Actions;

internal class RangeExpression : Expression
{
	private readonly BinaryFunction function;

	private readonly string minimum;

	private readonly string maximum;

	public RangeExpression(string[] arguments, BinaryFunction function)
	{
		// arguments[0] is not kept, so at least three are required; fewer throws.
		if (arguments.Length < 3)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 5), PdfNamedAction.DecryptString("", 5));
		}
		minimum = arguments[1];
		maximum = arguments[2];
		this.function = function;
	}

	public string Minimum
	{
		get
		{
			return minimum;
		}
	}

	public string Maximum
	{
		get
		{
			return maximum;
		}
	}

	public double Evaluate(MeasureUnit variables)
	{
		double posX = OperandResolver.Resolve(Minimum, variables);
		double posY = OperandResolver.Resolve(Maximum, variables);
		return function.Apply(posX, posY);
	}
}
