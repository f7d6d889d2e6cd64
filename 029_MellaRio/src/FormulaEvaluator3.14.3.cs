/*
 * Evaluates several spreadsheet functions from their argument nodes: each method checks for an
 * exact argument count, evaluates the child nodes in order through Evaluate, and then either
 * converts the results and hands them to a DistributionFunctions, BinaryOperators or
 * ArrayOperations helper, or transforms the text itself. Number conversion uses the base date from
 * Context2's settings, so date values become numbers before the numeric helpers see them. If a
 * conversion yields a non-double, that value is returned unchanged and later arguments are not
 * evaluated. A wrong argument count throws FormulaException3 with a message built from the sheet
 * name and the current expression.
 */
using System.Text;

internal partial class FormulaEvaluator3
{
	#region Private Methods

	/// <summary>
	/// Evaluates exactly two arguments left to right and passes them to
	/// DistributionFunctions.PairStatistic. If the first argument does not convert to a double, the
	/// second child is never evaluated.
	/// </summary>
	private object EvaluatePairStatistic(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null || node.Children().Count != 2)
			throw new FormulaException3(ErrorCode.InvalidFunction, Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidFunctionArgument") + context.GetConvertingContext().GetSheet().GetName() + Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidfunction_END") + context.GetCurrentExpression());

		object val1 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[0], context), Context2.GetSettings().GetBaseDate());
		// Any result of ToNumber that is not a double, such as an error value, becomes the
		// function's result as it is.
		if (!(val1 is double))
			return val1;
		double x = (double)val1;

		double y = 0d;
		object val2 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[1], context), Context2.GetSettings().GetBaseDate());
		if (!(val2 is double))
			return val2;
		y = (double)val2;

		return DistributionFunctions.PairStatistic(x, y);
	}

	/// <summary>
	/// Follows the same two-argument flow as EvaluatePairStatistic, ending in
	/// DistributionFunctions.Ratio.
	/// </summary>
	private object EvaluatePairRatio(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null || node.Children().Count != 2)
			throw new FormulaException3(ErrorCode.InvalidFunction, Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidFunctionArgument") + context.GetConvertingContext().GetSheet().GetName() + Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidfunction_END") + context.GetCurrentExpression());

		object val1 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[0], context), Context2.GetSettings().GetBaseDate());
		if (!(val1 is double))
			return val1;
		double x = (double)val1;

		double y = 0d;
		object val2 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[1], context), Context2.GetSettings().GetBaseDate());
		if (!(val2 is double))
			return val2;
		y = (double)val2;

		return DistributionFunctions.Ratio(x, y);
	}

	/// <summary>
	/// Follows the same two-argument flow, ending in the two-argument
	/// DistributionFunctions.Covariance.
	/// </summary>
	private object EvaluatePairCovariance(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null || node.Children().Count != 2)
			throw new FormulaException3(ErrorCode.InvalidFunction, Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidFunctionArgument") + context.GetConvertingContext().GetSheet().GetName() + Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidfunction_END") + context.GetCurrentExpression());

		object val1 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[0], context), Context2.GetSettings().GetBaseDate());
		if (!(val1 is double))
			return val1;
		double x = (double)val1;

		double y = 0d;
		object val2 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[1], context), Context2.GetSettings().GetBaseDate());
		if (!(val2 is double))
			return val2;
		y = (double)val2;

		return DistributionFunctions.Covariance(x, y);
	}

	/// <summary>
	/// Evaluates three arguments in order, stopping at the first that is not a double, and passes
	/// the three doubles to the three-argument overload of DistributionFunctions.Ratio.
	/// </summary>
	private object EvaluateTripleStatistic(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null || node.Children().Count != 3)
			throw new FormulaException3(ErrorCode.InvalidFunction, Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidFunctionArgument") + context.GetConvertingContext().GetSheet().GetName() + Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidfunction_END") + context.GetCurrentExpression());

		object val1 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[0], context), Context2.GetSettings().GetBaseDate());
		if (!(val1 is double))
			return val1;
		double x = (double)val1;

		double y = 0d;
		object val2 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[1], context), Context2.GetSettings().GetBaseDate());
		if (!(val2 is double))
			return val2;
		y = (double)val2;

		double z = 0d;
		object val3 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[2], context), Context2.GetSettings().GetBaseDate());
		if (!(val3 is double))
			return val3;
		z = (double)val3;

		return DistributionFunctions.Ratio(x, y, z);
	}

	/// <summary>
	/// Evaluates three arguments in order like the method above, but passes the doubles to the
	/// three-argument DistributionFunctions.Covariance.
	/// </summary>
	private object EvaluateTripleRatio(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null || node.Children().Count != 3)
			throw new FormulaException3(ErrorCode.InvalidFunction, Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidFunctionArgument") + context.GetConvertingContext().GetSheet().GetName() + Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidfunction_END") + context.GetCurrentExpression());

		object val1 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[0], context), Context2.GetSettings().GetBaseDate());
		if (!(val1 is double))
			return val1;
		double x = (double)val1;

		double y = 0d;
		object val2 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[1], context), Context2.GetSettings().GetBaseDate());
		if (!(val2 is double))
			return val2;
		y = (double)val2;

		double z = 0d;
		object val3 = ValueConverter.ToNumber(Evaluate((SpreadsheetNode)node.Children()[2], context), Context2.GetSettings().GetBaseDate());
		if (!(val3 is double))
			return val3;
		z = (double)val3;

		return DistributionFunctions.Covariance(x, y, z);
	}

	/// <summary>
	/// Compares two evaluated arguments, with operation choosing the comparison: -1 uses
	/// ApplyBelow, 0 uses ApplyEqual and 1 uses ApplyAbove. Both children are evaluated first, and
	/// neither is converted to a number here.
	/// </summary>
	private object EvaluateConditional(SpreadsheetNode node, EvaluationContext2 context, int operation)
	{
		if (node.Children() == null || node.Children().Count != 2)
			throw new FormulaException3(ErrorCode.InvalidFunction, Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidFunctionArgument") + context.GetConvertingContext().GetSheet().GetName() + Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidfunction_END") + context.GetCurrentExpression());

		SpreadsheetNode child = (SpreadsheetNode)node.Children()[0];
		object val1 = Evaluate(child, context);
		child = (SpreadsheetNode)node.Children()[1];
		object val2 = Evaluate(child, context);

		// A jagged array on the left goes to ArrayOperations.ApplyRowOperation with the same
		// operation code, so the switch below only sees non-array left values.
		if (val1 != null && val1 is object[][])
			return ArrayOperations.ApplyRowOperation((object[][])val1, val2, Context2, operation);

		switch (operation)
		{
			case -1:
				return BinaryOperators.ApplyBelow(val1, val2, Context2);
			case 0:
				return BinaryOperators.ApplyEqual(val1, val2, Context2);
			case 1:
				return BinaryOperators.ApplyAbove(val1, val2, Context2);
		}
		// Reached only when operation is not -1, 0 or 1.
		return null;
	}

	/// <summary>
	/// Converts the single argument to text, then capitalizes the first ASCII letter of each run of
	/// letters and lowercases the rest. For example, "hELLO wORLD-x" becomes "Hello World-X".
	/// </summary>
	private object EvaluateProper(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null || node.Children().Count != 1)
			throw new FormulaException3(ErrorCode.InvalidFunction, Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidFunctionArgument") + context.GetConvertingContext().GetSheet().GetName() + Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidfunction_END") + context.GetCurrentExpression());

		SpreadsheetNode child = (SpreadsheetNode)node.Children()[0];
		object val1 = Evaluate(child, context);
		val1 = ValueConverter.ToText(val1);
		if (val1 is ErrorValue3)
			return val1;

		string text = (string)val1;
		StringBuilder result = new StringBuilder();
		// Tracks whether the previous character was an ASCII letter, which decides whether the
		// current letter starts a word.
		bool afterLetter = false;
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			// Only ASCII A–Z and a–z are recognized; the +32 and -32 offsets move between their
			// uppercase and lowercase codes.
			if (ch >= 'A' && ch <= 'Z')
			{
				if (!afterLetter)
				{
					result.Append(ch);
					afterLetter = true;
				}
				else
				{
					result.Append((char)(ch + 32));
				}
			}
			else if (ch >= 'a' && ch <= 'z')
			{
				if (afterLetter)
				{
					result.Append(ch);
				}
				else
				{
					result.Append((char)(ch - 32));
					afterLetter = true;
				}
			}
			else
			{
				// Any other character, including digits and non-ASCII letters, is copied unchanged
				// and ends the word. For example, "3rd" becomes "3Rd".
				result.Append(ch);
				afterLetter = false;
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Repeats the text of the first argument the number of times given by the second argument.
	/// </summary>
	private object EvaluateRepeat(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null || node.Children().Count != 2)
			throw new FormulaException3(ErrorCode.InvalidFunction, Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidFunctionArgument") + context.GetConvertingContext().GetSheet().GetName() + Messages.ResourceManager.GetString("FormulaConvert_ErrInvalidfunction_END") + context.GetCurrentExpression());

		SpreadsheetNode child = (SpreadsheetNode)node.Children()[0];
		object val1 = Evaluate(child, context);
		val1 = ValueConverter.ToText(val1);
		if (val1 is ErrorValue3)
			return val1;

		child = (SpreadsheetNode)node.Children()[1];
		object val2 = Evaluate(child, context);
		// If either value is null at this point, the result is null rather than an error value.
		if (val1 == null || val2 == null)
			return null;

		val2 = ValueConverter.ToNumber(val2, Context2.GetSettings().GetBaseDate());
		if (val2 is ErrorValue3)
			return val2;

		// The cast truncates toward zero, so 2.9 repeats twice and -0.5 becomes 0, which returns
		// the empty string.
		int times = (int)NumberConverter.ToDouble(val2);
		// A count of zero returns the empty string before the length limit is checked.
		if (times == 0)
			return "";
		if (times < 0)
			return ErrorValue3.Value;
		// The product is computed as a long so it cannot overflow int. Results longer than 32767
		// characters give the value error: a 1000-character text repeated 33 times (33000) fails,
		// while 32 times (32000) succeeds.
		if (((string)val1).Length * (long)times > 32767)
			return ErrorValue3.Value;

		StringBuilder result = new StringBuilder();
		for (int i = 0; i < times; i++)
			result.Append((string)val1);
		return result.ToString();
	}

	#endregion
}
