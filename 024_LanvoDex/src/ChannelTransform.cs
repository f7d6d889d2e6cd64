/*
 * Holds three expression strings taken from positions 1 to 3 of the array passed in. On each
 * evaluation it parses them with the given number format and returns the interpolator's result for
 * the three numbers. Parsing is repeated on every call, so the stored values stay text.
 */
using System;

internal class ChannelTransform : INumericEvaluator
{
	private readonly IInterpolator interpolator;

	private readonly string firstExpression;

	private readonly string secondExpression;

	private readonly string thirdExpression;

	public ChannelTransform(string[] expressions, IInterpolator interpolator)
	{
		int key = 5;
		// At least four entries are needed because index 0 is never read; an array of length 3 or
		// less throws before any field is set.
		if (expressions.Length < 4)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.GetString("\0-8<+5=g\u0010\u0002\u000f\u0013F\u001d\u0017\u0016\u001aA\u0006\u0004\u0001\rJ\u0010\u001d\u0001\u001fC\u001d\u000e\u000b\u001f[\u0018(1s", key), LanvoDex.Actions.PdfNamedAction.GetString("\0-8<+5=g\u001f\u001d\u0001!J\u0013\n\u0006\u0004B\u001f\u001b\f\u0019\u0010C", key));
		}
		firstExpression = expressions[1];
		secondExpression = expressions[2];
		thirdExpression = expressions[3];
		this.interpolator = interpolator;
	}

	public string FirstExpression
	{
		get
		{
			return firstExpression;
		}
	}

	public string SecondExpression
	{
		get
		{
			return secondExpression;
		}
	}

	public string ThirdExpression
	{
		get
		{
			return thirdExpression;
		}
	}

	public double Evaluate(NumberFormat3 format)
	{
		double num = NumberParser.Parse(FirstExpression, format);
		double num2 = NumberParser.Parse(SecondExpression, format);
		double num3 = NumberParser.Parse(ThirdExpression, format);
		return interpolator.Evaluate(num, num2, num3);
	}
}
