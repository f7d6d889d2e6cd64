/*
 * Evaluates groups of built-in formula functions for a cell. It evaluates each argument node
 * through Evaluate and returns the first ErrorValue2 it meets. It then picks a numeric routine in
 * DistributionFunctions, FinancialFunctions or SpecialFunctions2 by function name. Array operands
 * are either paired through CellValueHelpers.ApplyArrayOperation or each turned into a numeric
 * array, while scalar arguments go through FormatCellText with the workbook's 1904 date setting.
 * EvaluateCriteria resolves reference, name or area nodes and, for token code 3, combines two of
 * them through NumericZalnenor.Add.
 */
using System;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Only values[0] and values[1] reach the routines, so parameterCount must be at least 2 or the
	/// indexing below fails; any extra arguments are still evaluated and can still return an error.
	/// </summary>
	private object EvaluateArrayOperands(FormulaNode2 function, Cell3 cell, int parameterCount)
	{
		object[] values = new object[parameterCount];
		for (int i = 0; i < parameterCount; i++)
		{
			FormulaNode2 argument = (FormulaNode2)function.GetArguments()[i];
			object value = Evaluate(argument, cell);
			if (value is ErrorValue2)
			{
				return value;
			}
			values[i] = value;
		}
		object result = CellValueHelpers.ApplyArrayOperation(values[0], values[1], Context.BookModel());
		if (result is ErrorValue2)
		{
			return result;
		}
		// A non-error result is cast to object[] here, and its first two elements are then cast to
		// double[], so ApplyArrayOperation is relied on to return two double arrays.
		values = (object[])result;
		switch (function.GetFunctionName())
		{
			case "ARRAY_OPERATION_0":
				return DistributionFunctions.LinearRegressionIntercept((double[])values[0], (double[])values[1]);
			case "ARRAY_OPERATION_1":
				return DistributionFunctions.LinearRegressionSlope((double[])values[0], (double[])values[1]);
		}
		// A function name not listed above yields null rather than an error value.
		return null;
	}

	/// <summary>
	/// Every one of the parameterCount arguments goes through ToNumericArray, so a conversion error
	/// in any of them ends evaluation before dispatch, including the scalar arguments that are read
	/// again below.
	/// </summary>
	private object EvaluateArrayArguments(FormulaNode2 function, Cell3 cell, int parameterCount)
	{
		object[] values = new object[parameterCount];
		for (int i = 0; i < parameterCount; i++)
		{
			FormulaNode2 argument = (FormulaNode2)function.GetArguments()[i];
			object value = Evaluate(argument, cell);
			value = CellValueHelpers.ToNumericArray(value, cell, Context.BookModel().UsesDate1904(), false);
			if (value is ErrorValue2)
			{
				return value;
			}
			values[i] = value;
		}
		switch (function.GetFunctionName())
		{
			case "ARRAY_FUNCTION_0":
				return DistributionFunctions.Covariance((double[])values[0], (double[])values[1]);
			case "ARRAY_FUNCTION_1":
			{
				// Scalar arguments are evaluated afresh with EvaluateOptionalArgument, because
				// values holds their array conversions; a non-error result is cast straight to
				// double.
				object first = EvaluateOptionalArgument((FormulaNode2)function.GetArguments()[1], cell);
				if (first is ErrorValue2)
				{
					return first;
				}
				object second = EvaluateOptionalArgument((FormulaNode2)function.GetArguments()[2], cell);
				if (second is ErrorValue2)
				{
					return second;
				}
				return FinancialFunctions.Compute((double[])values[0], (double)first, (double)second);
			}
			case "ARRAY_FUNCTION_2":
			{
				object first = EvaluateOptionalArgument((FormulaNode2)function.GetArguments()[1], cell);
				if (first is ErrorValue2)
				{
					return first;
				}
				// With only two arguments the two-parameter Quantile is used; a third argument
				// switches to RoundedQuantile.
				if (function.GetArguments().Count < 3)
				{
					return DistributionFunctions.Quantile((double[])values[0], (double)first);
				}
				object second = EvaluateOptionalArgument((FormulaNode2)function.GetArguments()[2], cell);
				if (second is ErrorValue2)
				{
					return second;
				}
				return DistributionFunctions.RoundedQuantile((double[])values[0], (double)first, (double)second);
			}
			case "ARRAY_FUNCTION_3":
				return DistributionFunctions.RegressionStandardError((double[])values[0], (double[])values[1]);
			case "ARRAY_FUNCTION_4":
				// Lengths must match pairwise, e.g. arrays of 3 and 4 numbers give NotAvailable
				// instead of calling the routine.
				if (((double[])values[0]).Length == ((double[])values[1]).Length)
				{
					return SpecialFunctions2.DifferenceOfSquaresSum((double[])values[0], (double[])values[1]);
				}
				return ErrorValue2.NotAvailable;
			case "ARRAY_FUNCTION_5":
				if (((double[])values[0]).Length == ((double[])values[1]).Length)
				{
					return SpecialFunctions2.SumOfSquaredPairs((double[])values[0], (double[])values[1]);
				}
				return ErrorValue2.NotAvailable;
			case "ARRAY_FUNCTION_6":
				if (((double[])values[0]).Length == ((double[])values[1]).Length)
				{
					return SpecialFunctions2.SquaredEuclideanDistance((double[])values[0], (double[])values[1]);
				}
				return ErrorValue2.NotAvailable;
			case "ARRAY_FUNCTION_7":
			{
				object first = EvaluateOptionalArgument((FormulaNode2)function.GetArguments()[1], cell);
				if (first is ErrorValue2)
				{
					return first;
				}
				return DistributionFunctions.TrimmedMean((double[])values[0], (double)first);
			}
			case "ARRAY_FUNCTION_8":
			{
				object first = EvaluateOptionalArgument((FormulaNode2)function.GetArguments()[1], cell);
				if (first is ErrorValue2)
				{
					return first;
				}
				// Two arguments give OneSampleTestPValue; a third argument selects ZTestPValue
				// with both scalars.
				if (function.GetArguments().Count < 3)
				{
					return DistributionFunctions.OneSampleTestPValue((double[])values[0], (double)first);
				}
				object second = EvaluateOptionalArgument((FormulaNode2)function.GetArguments()[2], cell);
				if (second is ErrorValue2)
				{
					return second;
				}
				return DistributionFunctions.ZTestPValue((double[])values[0], (double)first, (double)second);
			}
		}
		return null;
	}

	/// <summary>
	/// Reads arguments 0 to 3 by index, so at least four are required. All four are evaluated
	/// before any null or error check.
	/// </summary>
	private object EvaluateStatisticArguments(FormulaNode2 function, Cell3 cell)
	{
		FormulaNode2 firstNode = (FormulaNode2)function.GetArguments()[0];
		FormulaNode2 secondNode = (FormulaNode2)function.GetArguments()[1];
		FormulaNode2 thirdNode = (FormulaNode2)function.GetArguments()[2];
		FormulaNode2 fourthNode = (FormulaNode2)function.GetArguments()[3];
		object first = Evaluate(firstNode, cell);
		object second = Evaluate(secondNode, cell);
		object third = Evaluate(thirdNode, cell);
		object fourth = Evaluate(fourthNode, cell);
		// Null first, second and fourth arguments become 0, but a null third argument is rejected
		// with Num.
		if (first == null)
		{
			first = 0d;
		}
		if (second == null)
		{
			second = 0d;
		}
		if (third == null)
		{
			return ErrorValue2.Num;
		}
		if (fourth == null)
		{
			fourth = 0d;
		}
		// Conversions run in argument order, so the earliest failing argument decides which error
		// is returned.
		first = CellValueHelpers.FormatCellText(first, Context.BookModel().UsesDate1904());
		if (first is ErrorValue2)
		{
			return first;
		}
		second = CellValueHelpers.FormatCellText(second, Context.BookModel().UsesDate1904());
		if (second is ErrorValue2)
		{
			return second;
		}
		third = CellValueHelpers.FormatCellText(third, Context.BookModel().UsesDate1904());
		if (third is ErrorValue2)
		{
			return third;
		}
		fourth = CellValueHelpers.FormatCellText(fourth, Context.BookModel().UsesDate1904());
		if (fourth is ErrorValue2)
		{
			return fourth;
		}
		double firstValue = (double)first;
		double secondValue = (double)second;
		double thirdValue = (double)third;
		// A zero third value is also rejected with Num, after conversion succeeded.
		if (thirdValue == 0d)
		{
			return ErrorValue2.Num;
		}
		double fourthValue = (double)fourth;
		// When only four arguments are given, the fifth value is 2.
		double fifthValue = 2d;
		if (function.GetArguments().Count > 4)
		{
			FormulaNode2 fifthNode = (FormulaNode2)function.GetArguments()[4];
			object fifth = Evaluate(fifthNode, cell);
			fifth = CellValueHelpers.FormatCellText(fifth, Context.BookModel().UsesDate1904());
			// A fifth argument that is present but null after conversion counts as 0, unlike the
			// default of 2 when it is absent.
			if (fifth == null)
			{
				fifthValue = 0d;
			}
			else
			{
				if (fifth is ErrorValue2)
				{
					return fifth;
				}
				fifthValue = (double)fifth;
			}
		}
		return FinancialFunctions.Compute(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
	}

	private object EvaluateCriteria(FormulaNode2 function, Cell3 cell)
	{
		// Any token code other than 3 uses only the first argument. A reference is converted
		// through FormatCellText, a name or area is returned as evaluated, and any other kind
		// gives null.
		if (function.GetTokenCodes()[0] != 3)
		{
			FormulaNode2 node = (FormulaNode2)function.GetArguments()[0];
			switch (node.GetKind())
			{
				case NodeKind.Reference:
					object value = EvaluateReference(node, cell);
					value = CellValueHelpers.FormatCellText(value, Context.BookModel().UsesDate1904());
					return value;
				case NodeKind.Name:
					return EvaluateName(node, cell);
				case NodeKind.Area:
					return EvaluateArea(node, cell);
			}
			return null;
		}
		// Token code 3 takes two operands; a node of any other kind becomes null before being
		// combined.
		FormulaNode2 firstNode = (FormulaNode2)function.GetArguments()[0];
		FormulaNode2 secondNode = (FormulaNode2)function.GetArguments()[1];
		object first;
		switch (firstNode.GetKind())
		{
			case NodeKind.Reference:
				first = EvaluateReference(firstNode, cell);
				break;
			case NodeKind.Name:
				first = EvaluateName(firstNode, cell);
				break;
			case NodeKind.Area:
				first = EvaluateArea(firstNode, cell);
				break;
			default:
				first = null;
				break;
		}
		object second;
		switch (secondNode.GetKind())
		{
			case NodeKind.Reference:
				second = EvaluateReference(secondNode, cell);
				break;
			case NodeKind.Name:
				second = EvaluateName(secondNode, cell);
				break;
			case NodeKind.Area:
				second = EvaluateArea(secondNode, cell);
				break;
			default:
				second = null;
				break;
		}
		// Text operands become 0 only when a cell is supplied and its workbook's calculation
		// settings ask for it; with a null cell, strings pass through unchanged.
		if (cell != null && cell.Workbook2().GetCalculationSettings().TreatTextAsZero())
		{
			if (first is string)
			{
				first = 0d;
			}
			if (second is string)
			{
				second = 0d;
			}
		}
		return NumericZalnenor.Add(Context, first, second, true);
	}
}
