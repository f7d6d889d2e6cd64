/*
 * Evaluates three kinds of formula node. A named function call has its arguments converted to
 * number arrays, and a name-to-index map dispatches it to statistical, day-count and
 * sum-of-squares routines. A node with four or five operands goes to
 * DayCountCalculator.ComputeWithBasis. A condition node evaluates one or two operands by node kind
 * and combines them with BinaryOperators.Apply. The name map sits in the static member
 * ColorIndexTable.FunctionIndices, is built on first use and is shared by every evaluator
 * instance.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Arguments are evaluated before the name is looked up. A null label, a name missing from the
	/// map or an unmatched index yields null rather than an ErrorValue3.
	/// </summary>
	private object EvaluateFunction2(SpreadsheetNode node, EvaluationContext2 context, int argumentCount)
	{
		object[] arguments = new object[argumentCount];
		for (int index = 0; index < argumentCount; index++)
		{
			// Children are read by position, so the node must have at least argumentCount
			// children.
			SpreadsheetNode argument = (SpreadsheetNode)node.Children()[index];
			object value = EvaluateNode(argument, context);
			// Every argument is turned into a number array, which is why the cases below cast
			// arguments[0] and arguments[1] to double[].
			value = ValueConverter.ToNumberArray(value, context, Context2.Settings().Culture(), true);
			// The first error ends the loop and is returned unchanged, so later arguments are
			// never evaluated.
			if (value is ErrorValue3)
			{
				return value;
			}
			arguments[index] = value;
		}

		string name = node.Label();
		if (name == null)
		{
			return null;
		}

		// The map is filled once and then reused by all calls. Its values 0 through 10 are the
		// case labels of the switch below, so adding a function means adding both an entry and a
		// case.
		if (ColorIndexTable.FunctionIndices == null)
		{
			Dictionary<string, int> map = new Dictionary<string, int>(11);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0695", ((char)28211)), 0);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x067D", ((char)28211)), 1);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0679", ((char)28211)), 2);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0672", ((char)28211)), 3);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x066D", ((char)28211)), 4);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 5);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 6);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 7);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 8);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 9);
			map.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 10);
			ColorIndexTable.FunctionIndices = map;
		}

		int functionIndex;
		// The lookup uses the default string comparer, so it matches the label only in exact,
		// case-sensitive form.
		if (!ColorIndexTable.FunctionIndices.TryGetValue(name, out functionIndex))
		{
			return null;
		}

		switch (functionIndex)
		{
		case 0:
			return StatisticalDistributions.PopulationCovariance((double[])arguments[0], (double[])arguments[1]);
		case 1:
			return StatisticalDistributions.RegressionIntercept((double[])arguments[0], (double[])arguments[1]);
		case 2:
		{
			// Cases 2, 3, 9 and 10 evaluate children 1 and 2 again as scalars through
			// EvaluateOptionalNumber. For these cases only arguments[0] is used as an array. Case
			// 2 reads child 2 unconditionally, so it needs at least three children.
			object first = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[1], context);
			if (first is ErrorValue3)
			{
				return first;
			}
			object second = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[2], context);
			if (second is ErrorValue3)
			{
				return second;
			}
			return DayCountCalculator.InternalRateOfReturnArray((double[])arguments[0], (double)first, (double)second);
		}
		case 3:
		{
			object first = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[1], context);
			if (first is ErrorValue3)
			{
				return first;
			}
			// The child count selects the routine. With two children, Percentile(array, first) is
			// called; a third child switches to SampleQuantile with that value as an extra
			// parameter.
			if (node.Children().Count < 3)
			{
				return StatisticalDistributions.Percentile((double[])arguments[0], (double)first);
			}
			object second = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[2], context);
			if (second is ErrorValue3)
			{
				return second;
			}
			return StatisticalDistributions.SampleQuantile((double[])arguments[0], (double)first, (double)second);
		}
		case 4:
			return StatisticalDistributions.RegressionSlope((double[])arguments[0], (double[])arguments[1]);
		case 5:
			return StatisticalDistributions.PooledStandardError((double[])arguments[0], (double[])arguments[1]);
		case 6:
			// Cases 6 to 8 need both arrays to have the same length. Arrays of 3 and 4 values, for
			// example, return NotAvailable before the sum is computed.
			if (((double[])arguments[0]).Length != ((double[])arguments[1]).Length)
			{
				return ErrorValue3.NotAvailable;
			}
			return NumericFunctions2.SumOfSquaresDifference((double[])arguments[0], (double[])arguments[1]);
		case 7:
			if (((double[])arguments[0]).Length != ((double[])arguments[1]).Length)
			{
				return ErrorValue3.NotAvailable;
			}
			return NumericFunctions2.SumOfSquaredMagnitudes((double[])arguments[0], (double[])arguments[1]);
		case 8:
			if (((double[])arguments[0]).Length != ((double[])arguments[1]).Length)
			{
				return ErrorValue3.NotAvailable;
			}
			return NumericFunctions2.SumSquaredDistance((double[])arguments[0], (double[])arguments[1]);
		case 9:
		{
			object first = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[1], context);
			if (first is ErrorValue3)
			{
				return first;
			}
			return StatisticalDistributions.TrimmedMean((double[])arguments[0], (double)first);
		}
		case 10:
		{
			object first = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[1], context);
			if (first is ErrorValue3)
			{
				return first;
			}
			if (node.Children().Count < 3)
			{
				return StatisticalDistributions.OneSampleTPValue((double[])arguments[0], (double)first);
			}
			object second = EvaluateOptionalNumber((SpreadsheetNode)node.Children()[2], context);
			if (second is ErrorValue3)
			{
				return second;
			}
			return StatisticalDistributions.OneSampleZPValue((double[])arguments[0], (double)first, (double)second);
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// All four operands are evaluated before any check, so an error in the fourth is still
	/// computed even when the first is bad. Missing values in positions one, two and four default
	/// to 0, while a missing third value is an error.
	/// </summary>
	private object EvaluateCompound(SpreadsheetNode node, EvaluationContext2 context)
	{
		SpreadsheetNode firstNode = (SpreadsheetNode)node.Children()[0];
		SpreadsheetNode secondNode = (SpreadsheetNode)node.Children()[1];
		SpreadsheetNode thirdNode = (SpreadsheetNode)node.Children()[2];
		SpreadsheetNode fourthNode = (SpreadsheetNode)node.Children()[3];
		object first = EvaluateNode(firstNode, context);
		object second = EvaluateNode(secondNode, context);
		object third = EvaluateNode(thirdNode, context);
		object fourth = EvaluateNode(fourthNode, context);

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
			return ErrorValue3.Num;
		}
		if (fourth == null)
		{
			fourth = 0d;
		}

		first = ValueConverter.ToNumber(first, Context2.Settings().Culture());
		if (first is ErrorValue3)
		{
			return first;
		}
		second = ValueConverter.ToNumber(second, Context2.Settings().Culture());
		if (second is ErrorValue3)
		{
			return second;
		}
		third = ValueConverter.ToNumber(third, Context2.Settings().Culture());
		if (third is ErrorValue3)
		{
			return third;
		}
		fourth = ValueConverter.ToNumber(fourth, Context2.Settings().Culture());
		if (fourth is ErrorValue3)
		{
			return fourth;
		}

		double firstNumber = (double)first;
		double secondNumber = (double)second;
		double thirdNumber = (double)third;
		// A third operand of 0 is rejected with Num, the same result as when it is missing.
		if (thirdNumber == 0d)
		{
			return ErrorValue3.Num;
		}
		double fourthNumber = (double)fourth;
		// Mode is 2 when there is no fifth child, so a four-child node computes with basis 2.
		double mode = 2d;
		if (node.Children().Count > 4)
		{
			SpreadsheetNode fifthNode = (SpreadsheetNode)node.Children()[4];
			object fifth = EvaluateNode(fifthNode, context);
			// The null test runs on the converted value. A fifth child whose conversion gives null
			// sets mode to 0 instead of keeping 2.
			fifth = ValueConverter.ToNumber(fifth, Context2.Settings().Culture());
			if (fifth == null)
			{
				mode = 0d;
			}
			else
			{
				if (fifth is ErrorValue3)
				{
					return fifth;
				}
				mode = (double)fifth;
			}
		}
		return DayCountCalculator.ComputeWithBasis(firstNumber, secondNumber, thirdNumber, fourthNumber, mode);
	}

	private object EvaluateCondition2(SpreadsheetNode node, EvaluationContext2 context)
	{
		// A payload byte other than 3 selects the one-operand form, where only child 0 is
		// evaluated. A formula operand is converted to a number, reference and function results
		// are returned as they are, and other kinds give null.
		if (node.Payload()[0] != 3)
		{
			SpreadsheetNode operand = (SpreadsheetNode)node.Children()[0];
			switch (operand.NodeKind())
			{
			case NodeKind3.Formula:
			{
				object value = EvaluateFormula(operand, context);
				value = ValueConverter.ToNumber(value, Context2.Settings().Culture());
				return value;
			}
			case NodeKind3.Reference:
				return EvaluateReference(operand, context);
			case NodeKind3.Function:
				return Dispatch(operand, context);
			default:
				return null;
			}
		}

		// With payload 3 both children are evaluated by kind, and any kind not listed becomes
		// null.
		SpreadsheetNode left = (SpreadsheetNode)node.Children()[0];
		SpreadsheetNode right = (SpreadsheetNode)node.Children()[1];
		object leftValue;
		object rightValue;

		switch (left.NodeKind())
		{
		case NodeKind3.Formula:
			leftValue = EvaluateFormula(left, context);
			break;
		case NodeKind3.Reference:
			leftValue = EvaluateReference(left, context);
			break;
		case NodeKind3.Function:
			leftValue = Dispatch(left, context);
			break;
		default:
			leftValue = null;
			break;
		}

		switch (right.NodeKind())
		{
		case NodeKind3.Formula:
			rightValue = EvaluateFormula(right, context);
			break;
		case NodeKind3.Reference:
			rightValue = EvaluateReference(right, context);
			break;
		case NodeKind3.Function:
			rightValue = Dispatch(right, context);
			break;
		default:
			rightValue = null;
			break;
		}

		// When the workbook option is on, string operands become 0 before the operator runs; "abc"
		// combined with 5 is computed as 0 with 5. The option is skipped when context is null.
		if (context != null && context.Workbook().Options().TreatTextAsZero())
		{
			if (leftValue is string)
			{
				leftValue = 0d;
			}
			if (rightValue is string)
			{
				rightValue = 0d;
			}
		}
		// Unlike the one-operand branch, formula results here are not passed through
		// ValueConverter.ToNumber; they reach BinaryOperators.Apply as they are.
		return BinaryOperators.Apply(Context2, leftValue, rightValue, true);
	}
}
