/*
 * Evaluates operator nodes of a formula tree for a given cell: comparison with blank handling,
 * end-of-month date offsets, a two-operand combine with array support, text joining, a
 * null-to-zero pair operation and a three-value difference quotient. Each evaluator reads operands
 * from the node's children through ResolveValue, EvaluateToken, DispatchByType or Evaluate, so
 * nested nodes are evaluated first. ErrorValue2 results from operands are passed back unchanged
 * rather than thrown. Date values are turned into serial numbers through FormatDetector using the
 * document's Context.Document().xip() setting.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator7
{
	private object CompareOperands(object left, object right, byte op, bool compareFlag)
	{
		// The left operand is checked first, so when both operands are errors the left one is
		// returned.
		if (left is ErrorValue2)
		{
			return left;
		}
		if (right is ErrorValue2)
		{
			return right;
		}

		// With both operands present, all work goes to CriteriaEvaluator; only op 11 uses
		// CompareWithOperator and passes compareFlag through.
		if (left != null && right != null)
		{
			switch (op)
			{
				case 9:
					return CriteriaEvaluator.CompareObjectsDefault(left, right, RecordTableEnumerator.b("", 4), Context.Document().xip());
				case 10:
					return CriteriaEvaluator.CompareObjectsDefault(left, right, RecordTableEnumerator.b("", 4), Context.Document().xip());
				case 11:
					return CriteriaEvaluator.CompareWithOperator(left, right, RecordTableEnumerator.b("", 4), Context.Document().xip(), compareFlag);
				case 12:
					return CriteriaEvaluator.CompareObjectsDefault(left, right, RecordTableEnumerator.b("", 4), Context.Document().xip());
				case 13:
					return CriteriaEvaluator.CompareObjectsDefault(left, right, RecordTableEnumerator.b("", 4), Context.Document().xip());
				case 14:
					return CriteriaEvaluator.CompareObjectsDefault(left, right, RecordTableEnumerator.b("", 4), Context.Document().xip());
				default:
					return null;
			}
		}

		// Only the right operand is null here, so it acts as zero and left is tested against 0: op
		// 9 becomes left < 0, op 12 left >= 0. Booleans count as 0 or 1 in some ops, text is blank
		// only when empty, and any other type falls to a fixed default, e.g. a string under op 9
		// gives false and under op 13 gives true.
		if (left != null)
		{
			TypeCode leftType = Type.GetTypeCode(left.GetType());
			switch (op)
			{
				case 9:
					switch (leftType)
					{
						case TypeCode.Double:
							return (double)left < 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)left, Context.Document().xip()) < 0d;
						default:
							return false;
					}
				case 10:
					switch (leftType)
					{
						case TypeCode.Boolean:
							return !(bool)left;
						case TypeCode.Double:
							return (double)left <= 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)left, Context.Document().xip()) <= 0d;
						default:
							return false;
					}
				case 11:
					switch (leftType)
					{
						case TypeCode.Boolean:
							return !(bool)left;
						case TypeCode.Double:
							return (double)left == 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)left, Context.Document().xip()) == 0d;
						case TypeCode.String:
							return ((string)left).Length == 0;
						default:
							return false;
					}
				case 12:
					switch (leftType)
					{
						case TypeCode.Double:
							return (double)left >= 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)left, Context.Document().xip()) >= 0d;
						default:
							return true;
					}
				case 13:
					switch (leftType)
					{
						case TypeCode.Boolean:
							return (bool)left;
						case TypeCode.Double:
							return (double)left > 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)left, Context.Document().xip()) > 0d;
						default:
							return true;
					}
				case 14:
					switch (leftType)
					{
						case TypeCode.Boolean:
							return (bool)left;
						case TypeCode.Double:
							return (double)left != 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)left, Context.Document().xip()) != 0d;
						case TypeCode.String:
							return ((string)left).Length != 0;
						default:
							return true;
					}
				default:
					return null;
			}
		}

		// Mirror of the block above with a null left acting as zero, so each test is flipped: op 9
		// tests 0 < right, giving right > 0, and op 13 tests 0 > right, giving right < 0.
		if (right != null)
		{
			TypeCode rightType = Type.GetTypeCode(right.GetType());
			switch (op)
			{
				case 9:
					switch (rightType)
					{
						case TypeCode.Boolean:
							return (bool)right;
						case TypeCode.Double:
							return (double)right > 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)right, Context.Document().xip()) > 0d;
						default:
							return true;
					}
				case 10:
					switch (rightType)
					{
						case TypeCode.Double:
							return (double)right >= 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)right, Context.Document().xip()) >= 0d;
						default:
							return true;
					}
				case 11:
					switch (rightType)
					{
						case TypeCode.Boolean:
							return !(bool)right;
						case TypeCode.Double:
							return (double)right == 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)right, Context.Document().xip()) == 0d;
						case TypeCode.String:
							return (string)right == "";
						default:
							return false;
					}
				case 12:
					switch (rightType)
					{
						case TypeCode.Boolean:
							return !(bool)right;
						case TypeCode.Double:
							return (double)right <= 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)right, Context.Document().xip()) <= 0d;
						default:
							return false;
					}
				case 13:
					switch (rightType)
					{
						case TypeCode.Double:
							return (double)right < 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)right, Context.Document().xip()) < 0d;
						default:
							return false;
					}
				case 14:
					switch (rightType)
					{
						case TypeCode.Boolean:
							return (bool)right;
						case TypeCode.Double:
							return (double)right != 0d;
						case TypeCode.DateTime:
							return FormatDetector.ToSerialDate((DateTime)right, Context.Document().xip()) != 0d;
						case TypeCode.String:
							return (string)right != "";
						default:
							return true;
					}
				default:
					return null;
			}
		}

		// Both operands are null, so the blank-versus-blank result is true for ops 10, 11 and 12
		// and false for 9, 13 and 14; an unknown op gives null as in every branch.
		switch (op)
		{
			case 9:
				return false;
			case 10:
			case 11:
			case 12:
				return true;
			case 13:
				return false;
			case 14:
				return false;
			default:
				return null;
		}
	}

	private object EvaluateDateOperand(DocumentNode node, Cell cell)
	{
		// A non-double from parsing the start value, such as an error, is returned as the result
		// without evaluating the second child.
		object start = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().xip());
		if (!(start is double))
		{
			return start;
		}
		DateTime date = FormatDetector.ToDateTimeValue((double)start, Context.Document().xip());

		object months = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().xip());
		if (!(months is double))
		{
			return months;
		}
		// The month count is truncated toward zero by the int cast, so 2.9 gives 2 and -1.5 gives
		// -1.
		int monthCount = (int)ValueConverter.ToDouble(months);
		return DateArithmetic.EndOfMonth(date, monthCount);
	}

	private object EvaluateBinaryOperands(DocumentNode node, Cell cell)
	{
		DocumentNode leftNode = (DocumentNode)node.Children()[0];
		DocumentNode rightNode = (DocumentNode)node.Children()[1];

		object left;
		// Operand kinds other than Token, Function and Expression give null, which then takes the
		// null rules below.
		switch (leftNode.Kind())
		{
			case OperandKind2.Token:
				left = EvaluateToken(leftNode, cell);
				break;
			case OperandKind2.Function:
				left = DispatchByType(leftNode, cell);
				break;
			case OperandKind2.Expression:
				left = Evaluate(leftNode, cell);
				break;
			default:
				left = null;
				break;
		}

		object right;
		switch (rightNode.Kind())
		{
			case OperandKind2.Token:
				right = EvaluateToken(rightNode, cell);
				break;
			case OperandKind2.Function:
				right = DispatchByType(rightNode, cell);
				break;
			case OperandKind2.Expression:
				right = Evaluate(rightNode, cell);
				break;
			default:
				right = null;
				break;
		}

		// Two missing operands give true; one missing operand gives that side's other value if it
		// is an error, or false otherwise, so a missing left with right 5 gives false.
		if (left == null && right == null)
		{
			return true;
		}
		if (left == null)
		{
			return right is ErrorValue2 ? right : false;
		}
		if (right == null)
		{
			return left is ErrorValue2 ? left : false;
		}
		// The array path is chosen when the formula cell is an array cell or when the node
		// payload's first byte is 97; otherwise the scalar pair goes to
		// ApproximateMath.ValuesEqual.
		if (cell.IsArray() || node.Payload()[0] == 97)
		{
			return JaggedArrayMath.ApplyBinaryJagged(Context, left, right);
		}
		return ApproximateMath.ValuesEqual(Context, left, right);
	}

	private object ConcatenateOperands(DocumentNode node, Cell cell)
	{
		DocumentNode leftNode = (DocumentNode)node.Children()[0];
		DocumentNode rightNode = (DocumentNode)node.Children()[1];

		object left;
		switch (leftNode.Kind())
		{
			case OperandKind2.Token:
				left = EvaluateToken(leftNode, cell);
				break;
			case OperandKind2.Function:
				left = DispatchByType(leftNode, cell);
				break;
			case OperandKind2.Expression:
				left = Evaluate(leftNode, cell);
				break;
			default:
				left = null;
				break;
		}

		object right;
		switch (rightNode.Kind())
		{
			case OperandKind2.Token:
				right = EvaluateToken(rightNode, cell);
				break;
			case OperandKind2.Function:
				right = DispatchByType(rightNode, cell);
				break;
			case OperandKind2.Expression:
				right = Evaluate(rightNode, cell);
				break;
			default:
				right = null;
				break;
		}

		// Only a pair of arrays is joined element by element; a single array operand goes through
		// FormulaHelper.ToTextValue like any other value.
		if (left is Array && right is Array)
		{
			return JaggedArrayMath.ConcatenatePairStrings((Array)left, (Array)right);
		}

		if (left == null)
		{
			left = "";
		}
		else if (left is DateTime)
		{
			// A date is joined as its serial number text, formatted by double.ToString under the
			// current culture, not as formatted date text.
			double serial = FormatDetector.ToSerialDate((DateTime)left, Context.Document().xip());
			left = serial.ToString();
		}
		else
		{
			left = FormulaHelper.ToTextValue(left);
			// Returning here means a left error wins even though the right operand has already
			// been evaluated.
			if (left is ErrorValue2)
			{
				return left;
			}
		}

		if (right == null)
		{
			right = "";
		}
		else if (right is DateTime)
		{
			double serial = FormatDetector.ToSerialDate((DateTime)right, Context.Document().xip());
			right = serial.ToString();
		}
		else
		{
			right = FormulaHelper.ToTextValue(right);
			if (right is ErrorValue2)
			{
				return right;
			}
		}

		return left.ToString() + right.ToString();
	}

	private object AddOperands(DocumentNode node, Cell cell)
	{
		DocumentNode leftNode = (DocumentNode)node.Children()[0];
		DocumentNode rightNode = (DocumentNode)node.Children()[1];
		object left = ResolveValue(leftNode, cell);
		object right = ResolveValue(rightNode, cell);

		// Null operands are replaced with 0 before the error checks, so a blank cell takes part as
		// zero; the left error is reported first.
		if (left == null)
		{
			left = 0d;
		}
		if (right == null)
		{
			right = 0d;
		}
		if (left is ErrorValue2)
		{
			return left;
		}
		if (right is ErrorValue2)
		{
			return right;
		}
		// One array operand is enough to take the element-wise path in
		// JaggedArrayMath.ApplyPairwiseJagged.
		if (left is Array || right is Array)
		{
			return JaggedArrayMath.ApplyPairwiseJagged(Context, left, right);
		}
		return ApproximateMath.PowerValues(Context, left, right);
	}

	/// <summary>
	/// Computes (first - second) / third, e.g. 10, 4 and 3 give 2.
	/// </summary>
	private object EvaluateTernaryArithmetic(DocumentNode node, Cell cell)
	{
		DocumentNode firstNode = (DocumentNode)node.Children()[0];
		DocumentNode secondNode = (DocumentNode)node.Children()[1];
		DocumentNode thirdNode = (DocumentNode)node.Children()[2];
		object first = ResolveValue(firstNode, cell);
		object second = ResolveValue(secondNode, cell);
		object third = ResolveValue(thirdNode, cell);

		if (first == null)
		{
			first = 0d;
		}
		if (second == null)
		{
			second = 0d;
		}
		// A null divisor is reported as division by zero before any text parsing, while null first
		// and second values count as 0.
		if (third == null)
		{
			return ErrorValue2.DivisionByZero;
		}

		// Each value is parsed and its error returned in order, so an error in first hides errors
		// in second and third.
		first = FormulaHelper.ParseNumericText(first, Context.Document().xip());
		if (first is ErrorValue2)
		{
			return first;
		}
		second = FormulaHelper.ParseNumericText(second, Context.Document().xip());
		if (second is ErrorValue2)
		{
			return second;
		}
		third = FormulaHelper.ParseNumericText(third, Context.Document().xip());
		if (third is ErrorValue2)
		{
			return third;
		}

		double minuend = (double)first;
		double subtrahend = (double)second;
		double divisor = (double)third;
		// An explicit zero check returns the error value instead of letting the double division
		// produce infinity or NaN.
		if (divisor == 0d)
		{
			return ErrorValue2.DivisionByZero;
		}
		return (minuend - subtrahend) / divisor;
	}
}
