/*
 * Wraps three expression strings and a Blender. Evaluate runs each string through
 * ExpressionEvaluator with the same context, in first, second, third order, and passes the three
 * results to blender.Blend.
 */
using System;
using LanvoDex.Actions;

internal class BlendFunction : ScalarFunction
{
	#region fields

	private readonly Blender blender;
	/// <summary>
	/// Function 1.
	/// </summary>
	private readonly string firstExpression;
	/// <summary>
	/// Function 2.
	/// </summary>
	private readonly string secondExpression;
	/// <summary>
	/// Function 3.
	/// </summary>
	private readonly string thirdExpression;

	#endregion
	//ctor
	public BlendFunction(string[] expressions, Blender blender)
	{
	    const int obj1 = 7;
		// Needs at least four entries because element 0 is skipped and elements 1 to 3 become the
		// expressions; fewer throw ArgumentOutOfRangeException.
		if (expressions.Length < 4)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.GetString("", obj1), PdfNamedAction.GetString("", obj1));
		}
		firstExpression = expressions[1];
		secondExpression = expressions[2];
		thirdExpression = expressions[3];
		this.blender = blender;
	}

	#region Properties

	/// <summary>
	/// Gets the first function.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string FirstExpression()
	{
		return firstExpression;
	}

	/// <summary>
	/// Gets the second function.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string SecondExpression()
	{
		return secondExpression;
	}

	/// <summary>
	/// Gets the third function.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string ThirdExpression()
	{
		return thirdExpression;
	}

	#endregion
	#region Methods

	public double Evaluate(EvalContext context)
	{
		var value1 = ExpressionEvaluator.Evaluate(FirstExpression(), context);
		var value2 = ExpressionEvaluator.Evaluate(SecondExpression(), context);
		var value3 = ExpressionEvaluator.Evaluate(ThirdExpression(), context);
		// The argument order matches the expression order, so swapping two expressions swaps the
		// blend inputs.
		return blender.Blend(value1, value2, value3);
	}

	#endregion
}
