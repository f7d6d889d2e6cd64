/*
 * Evaluates the comparison, pairing, concatenation, power and ratio operator nodes of a parsed
 * formula for one cell. Each method reads its operands from the node's children, either through
 * the general Evaluate or through the reference, name and area evaluators, and returns an
 * ErrorValue2 operand as its result. It gives empty (null) operands fixed meanings, then computes
 * the result directly or hands it to ValueComparer, JaggedArrayZalnenor or NumericZalnenor.
 * Context is the shared state, and its book model's IsDate1904 flag drives every date-serial
 * conversion, so it must be set before any evaluation.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Token codes that EvaluateComparison switches on; any other code makes it return null.
	/// </summary>
	private const byte LessThanToken = 9;
	private const byte LessOrEqualToken = 10;
	private const byte EqualToken = 11;
	private const byte GreaterOrEqualToken = 12;
	private const byte GreaterThanToken = 13;
	private const byte NotEqualToken = 14;
	/// <summary>
	/// When the node's first token has this value, EvaluateOperandPair takes the nested-array path
	/// even if the cell is not a formula.
	/// </summary>
	private const int ArrayFunctionToken = 97;

	/// <summary>
	/// Read on every date conversion and comparison below, so it must be assigned before any
	/// evaluation.
	/// </summary>
	internal Workbook3 Context;

	/// <summary>
	/// Callers pass only values already known to be DateTime, because the cast accepts nothing
	/// else; the 1904 flag picks the serial base.
	/// </summary>
	private double ToSerial(object value)
	{
		return DateConverter.ToSerialNumber((DateTime)value, Context.BookModel().IsDate1904());
	}

	/// <summary>
	/// Errors win first, checking left before right, so with two errors the left one is returned.
	/// An empty side then acts as zero, FALSE or "" depending on the other side's type; for example
	/// empty &lt; 5.0 gives !(5 &lt;= 0), which is true.
	/// </summary>
	private object EvaluateComparison(object left, object right, byte operatorToken, bool strictEquality)
	{
		if (left is ErrorValue2)
		{
			return left;
		}
		if (right is ErrorValue2)
		{
			return right;
		}
		// Two empties count as equal, so only the equality-including operators are true.
		if (left == null && right == null)
		{
			switch (operatorToken)
			{
				case LessThanToken:
				case GreaterThanToken:
				case NotEqualToken:
					return false;
				case LessOrEqualToken:
				case EqualToken:
				case GreaterOrEqualToken:
					return true;
				default:
					return null;
			}
		}
		// Empty on the left: numbers and dates compare with 0 through their serial, and Boolean
		// right acts as comparing with FALSE. For example, with right = -3, < gives !(-3 <= 0) =
		// false and > gives -3 < 0 = true. Types not listed fall to each default branch.
		if (left == null)
		{
			TypeCode rightType = Type.GetTypeCode(right.GetType());
			switch (operatorToken)
			{
				case LessThanToken:
					switch (rightType)
					{
						case TypeCode.Boolean:
							return (bool)right;
						case TypeCode.Double:
							return !((double)right <= 0d);
						case TypeCode.DateTime:
							return !(ToSerial(right) <= 0d);
						default:
							return true;
					}
				case LessOrEqualToken:
					switch (rightType)
					{
						case TypeCode.Double:
							return (double)right >= 0d;
						case TypeCode.DateTime:
							return ToSerial(right) >= 0d;
						default:
							return true;
					}
				case EqualToken:
					switch (rightType)
					{
						case TypeCode.Boolean:
							return !(bool)right;
						case TypeCode.Double:
							return (double)right == 0d;
						case TypeCode.DateTime:
							return ToSerial(right) == 0d;
						case TypeCode.String:
							return (string)right == "";
						default:
							return false;
					}
				case GreaterOrEqualToken:
					switch (rightType)
					{
						case TypeCode.Boolean:
							return !(bool)right;
						case TypeCode.Double:
							return (double)right <= 0d;
						case TypeCode.DateTime:
							return ToSerial(right) <= 0d;
						default:
							return false;
					}
				case GreaterThanToken:
					switch (rightType)
					{
						case TypeCode.Double:
							return (double)right < 0d;
						case TypeCode.DateTime:
							return ToSerial(right) < 0d;
						default:
							return false;
					}
				case NotEqualToken:
					switch (rightType)
					{
						case TypeCode.Boolean:
							return (bool)right;
						case TypeCode.Double:
							return (double)right != 0d;
						case TypeCode.DateTime:
							return ToSerial(right) != 0d;
						case TypeCode.String:
							return (string)right != "";
						default:
							return true;
					}
				default:
					return null;
			}
		}
		// Mirror of the case above with the empty operand on the right. For example, left 2.5 with
		// > gives 2.5 > 0, which is true, and a Boolean left under > returns the Boolean itself.
		if (right == null)
		{
			TypeCode leftType = Type.GetTypeCode(left.GetType());
			switch (operatorToken)
			{
				case LessThanToken:
					switch (leftType)
					{
						case TypeCode.Double:
							return (double)left < 0d;
						case TypeCode.DateTime:
							return ToSerial(left) < 0d;
						default:
							return false;
					}
				case LessOrEqualToken:
					switch (leftType)
					{
						case TypeCode.Boolean:
							return !(bool)left;
						case TypeCode.Double:
							return (double)left <= 0d;
						case TypeCode.DateTime:
							return ToSerial(left) <= 0d;
						default:
							return false;
					}
				case EqualToken:
					switch (leftType)
					{
						case TypeCode.Boolean:
							return !(bool)left;
						case TypeCode.Double:
							return (double)left == 0d;
						case TypeCode.DateTime:
							return ToSerial(left) == 0d;
						case TypeCode.String:
							return ((string)left).Length == 0;
						default:
							return false;
					}
				case GreaterOrEqualToken:
					switch (leftType)
					{
						case TypeCode.Double:
							return (double)left >= 0d;
						case TypeCode.DateTime:
							return ToSerial(left) >= 0d;
						default:
							return true;
					}
				case GreaterThanToken:
					switch (leftType)
					{
						case TypeCode.Boolean:
							return (bool)left;
						case TypeCode.Double:
							return (double)left > 0d;
						case TypeCode.DateTime:
							return ToSerial(left) > 0d;
						default:
							return true;
					}
				case NotEqualToken:
					switch (leftType)
					{
						case TypeCode.Boolean:
							return (bool)left;
						case TypeCode.Double:
							return !((double)left == 0d);
						case TypeCode.DateTime:
							return !(ToSerial(left) == 0d);
						default:
							return true;
					}
				default:
					return null;
			}
		}
		// Both sides hold values here. Only equality passes strictEquality, while the other five
		// operators share a single ValueComparer.Compare call.
		switch (operatorToken)
		{
			case EqualToken:
				return ValueComparer.CompareEqual(left, right, RecordTableEnumerator.b("", 4),
					Context.BookModel().IsDate1904(), strictEquality);
			case LessThanToken:
			case LessOrEqualToken:
			case GreaterOrEqualToken:
			case GreaterThanToken:
			case NotEqualToken:
				return ValueComparer.Compare(left, right, RecordTableEnumerator.b("", 4),
					Context.BookModel().IsDate1904());
			default:
				return null;
		}
	}

	/// <summary>
	/// The first child must convert to a number, which is taken as a date serial, and the second
	/// child gives a count. Any non-double result, such as an error or unconverted text, is
	/// returned as is.
	/// </summary>
	private object EvaluateDateArguments(FormulaNode2 node, Cell3 cell)
	{
		object start = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.Children()[0], cell), Context.BookModel().IsDate1904());
		if (!(start is double))
		{
			return start;
		}
		DateTime date = DateConverter.FromSerialNumber((double)start, Context.BookModel().IsDate1904());
		object offset = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.Children()[1], cell), Context.BookModel().IsDate1904());
		if (!(offset is double))
		{
			return offset;
		}
		// The int cast truncates toward zero, so 2.9 gives 2 and -1.5 gives -1.
		int count = (int)ValueConverter2.ToDouble(offset);
		return DateBuilder.Offset(date, count);
	}

	/// <summary>
	/// Only Reference, Name and Area children are evaluated, and any other kind, such as a literal,
	/// counts as empty. Two empties give true. One empty side returns the other side's error if it
	/// has one, and otherwise false.
	/// </summary>
	private object EvaluateOperandPair(FormulaNode2 node, Cell3 cell)
	{
		FormulaNode2 first = (FormulaNode2)node.Children()[0];
		FormulaNode2 second = (FormulaNode2)node.Children()[1];
		object left;
		object right;
		switch (first.Kind())
		{
			case NodeKind.Reference:
				left = EvaluateReference(first, cell);
				break;
			case NodeKind.Name:
				left = EvaluateName(first, cell);
				break;
			case NodeKind.Area:
				left = EvaluateArea(first, cell);
				break;
			default:
				left = null;
				break;
		}
		switch (second.Kind())
		{
			case NodeKind.Reference:
				right = EvaluateReference(second, cell);
				break;
			case NodeKind.Name:
				right = EvaluateName(second, cell);
				break;
			case NodeKind.Area:
				right = EvaluateArea(second, cell);
				break;
			default:
				right = null;
				break;
		}
		if (left == null)
		{
			if (right == null)
			{
				return true;
			}
			if (right is ErrorValue2)
			{
				return right;
			}
			return false;
		}
		if (right == null)
		{
			if (left is ErrorValue2)
			{
				return left;
			}
			return false;
		}
		// Uses the element-wise nested path when the cell holds a formula or the node is flagged
		// as an array function, and otherwise compares scalars through NumericZalnenor.AreEqual.
		if (cell.IsFormula() || node.Tokens()[0] == ArrayFunctionToken)
		{
			return JaggedArrayZalnenor.ApplyOperationNested(Context, left, right);
		}
		return NumericZalnenor.AreEqual(Context, left, right);
	}

	/// <summary>
	/// Operands come from references, names and areas only, as in EvaluateOperandPair. Other child
	/// kinds are treated as empty text.
	/// </summary>
	private object EvaluateConcatenation(FormulaNode2 node, Cell3 cell)
	{
		FormulaNode2 first = (FormulaNode2)node.Children()[0];
		FormulaNode2 second = (FormulaNode2)node.Children()[1];
		object left;
		object right;
		switch (first.Kind())
		{
			case NodeKind.Reference:
				left = EvaluateReference(first, cell);
				break;
			case NodeKind.Name:
				left = EvaluateName(first, cell);
				break;
			case NodeKind.Area:
				left = EvaluateArea(first, cell);
				break;
			default:
				left = null;
				break;
		}
		switch (second.Kind())
		{
			case NodeKind.Reference:
				right = EvaluateReference(second, cell);
				break;
			case NodeKind.Name:
				right = EvaluateName(second, cell);
				break;
			case NodeKind.Area:
				right = EvaluateArea(second, cell);
				break;
			default:
				right = null;
				break;
		}
		// Element-wise string joining happens only when both sides are arrays. A single array
		// falls through to the scalar text path.
		if (left is Array && right is Array)
		{
			return JaggedArrayZalnenor.ConcatenateAsStrings((Array)left, (Array)right);
		}
		// An empty side becomes "", so empty joined with "x" gives "x". A date becomes its serial
		// number printed with double.ToString, so a serial of 45000.5 gives "45000.5" under a
		// culture that uses a period.
		if (left == null)
		{
			left = "";
		}
		else if (left is DateTime)
		{
			double serial = ToSerial(left);
			left = serial.ToString();
		}
		else
		{
			left = CellValueHelpers.ToStringValue(left);
			// ToStringValue can itself return an error, which ends concatenation at once.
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
			double serial = ToSerial(right);
			right = serial.ToString();
		}
		else
		{
			right = CellValueHelpers.ToStringValue(right);
			if (right is ErrorValue2)
			{
				return right;
			}
		}
		return left.ToString() + right.ToString();
	}

	/// <summary>
	/// Evaluates both children fully, so any node kind works here. An empty operand becomes 0, so
	/// empty with 3 reaches PowerOf as (0, 3).
	/// </summary>
	private object EvaluateBinaryOperands(FormulaNode2 node, Cell3 cell)
	{
		FormulaNode2 first = (FormulaNode2)node.Children()[0];
		FormulaNode2 second = (FormulaNode2)node.Children()[1];
		object left = Evaluate(first, cell);
		object right = Evaluate(second, cell);
		if (left == null)
		{
			left = 0d;
		}
		if (right == null)
		{
			right = 0d;
		}
		// Errors are checked after null replacement, left first, so a left error hides a right
		// one.
		if (left is ErrorValue2)
		{
			return left;
		}
		if (right is ErrorValue2)
		{
			return right;
		}
		// If either side is an array, the whole operation goes to the column-wise array routine.
		if (left is Array || right is Array)
		{
			return JaggedArrayZalnenor.ApplyOperationToColumns(Context, left, right);
		}
		return NumericZalnenor.PowerOf(Context, left, right);
	}

	/// <summary>
	/// Computes (value - offset) / divisor, so 10, 4 and 3 give 2. An empty value or offset counts
	/// as 0, but an empty divisor returns DivideByZero before any conversion.
	/// </summary>
	private object EvaluateLinearRatio(FormulaNode2 node, Cell3 cell)
	{
		FormulaNode2 first = (FormulaNode2)node.Children()[0];
		FormulaNode2 second = (FormulaNode2)node.Children()[1];
		FormulaNode2 third = (FormulaNode2)node.Children()[2];
		object value = Evaluate(first, cell);
		object offset = Evaluate(second, cell);
		object divisor = Evaluate(third, cell);
		if (value == null)
		{
			value = 0d;
		}
		if (offset == null)
		{
			offset = 0d;
		}
		if (divisor == null)
		{
			return ErrorValue2.DivideByZero;
		}
		// Each operand is converted in order, and the first error found is returned, so later
		// operands are not checked.
		value = CellValueHelpers.FormatCellText(value, Context.BookModel().IsDate1904());
		if (value is ErrorValue2)
		{
			return value;
		}
		offset = CellValueHelpers.FormatCellText(offset, Context.BookModel().IsDate1904());
		if (offset is ErrorValue2)
		{
			return offset;
		}
		divisor = CellValueHelpers.FormatCellText(divisor, Context.BookModel().IsDate1904());
		if (divisor is ErrorValue2)
		{
			return divisor;
		}
		// Non-error results of the conversions above are taken as doubles.
		double numerator = (double)value;
		double subtrahend = (double)offset;
		double denominator = (double)divisor;
		// A divisor that converts to exactly 0 gives DivideByZero rather than an infinity or NaN.
		if (denominator == 0d)
		{
			return ErrorValue2.DivideByZero;
		}
		return (numerator - subtrahend) / denominator;
	}
}
