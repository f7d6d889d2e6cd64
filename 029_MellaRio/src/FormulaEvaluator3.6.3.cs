/*
 * Implements evaluation for subtraction or negation, multiplication, comparison, building a day
 * fraction from hour, minute and second arguments, truncation to a number of digits, and upper- or
 * lower-casing text. Each operand child is evaluated by node kind: EvaluateFormula for formulas,
 * EvaluateRange for references, Dispatch for functions, and null for anything else. Scalar results
 * are then coerced to numbers, and dates become serial numbers in Context2's workbook date system.
 * Arrays go to ArrayOperations or are negated cell by cell. ErrorValue3 results are passed through
 * as soon as they appear.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator3
{
	private object EvaluateExpression(SpreadsheetNode node, EvaluationContext2 context)
	{
		// A first payload value other than 4 takes the single-operand negation path; a value of 4
		// evaluates two children and subtracts them.
		if (node.Payload()[0] != 4)
		{
			SpreadsheetNode operandNode = (SpreadsheetNode)node.Children()[0];
			switch (operandNode.NodeKind())
			{
			case NodeKind3.Formula:
			{
				object operand = EvaluateFormula(operandNode, context);
				if (operand == null)
				{
					// An empty operand negates to 0.0 rather than null.
					return 0.0;
				}
				if (operand is ErrorValue3)
				{
					return operand;
				}
				TypeCode operandType = Type.GetTypeCode(operand.GetType());
				if (operandType == TypeCode.Boolean)
				{
					// Booleans count as 1 or 0, so negation gives -1.0 for true and 0.0 for false.
					return (bool)operand ? -1.0 : 0.0;
				}
				switch (operandType)
				{
				case TypeCode.Double:
					return -1.0 * (double)operand;
				case TypeCode.DateTime:
					return -1.0 * DateConverter.ToSerial((DateTime)operand, Context2.Workbook().DateSystem());
				case TypeCode.String:
					// Text is negated only when NameValidator.IsNumeric accepts it; other text
					// yields ErrorValue3.Value.
					if (!NameValidator.IsNumeric((string)operand))
					{
						return ErrorValue3.Value;
					}
					return -1.0 * double.Parse((string)operand);
				}
				if (!(operand is object[][]))
				{
					return ErrorValue3.Value;
				}
				// The loop writes into the array returned by ArrayHelper.CopyJagged, not into the
				// operand array itself.
				object[][] rows = ArrayHelper.CopyJagged((object[][])operand);
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
				{
					object[] row = rows[rowIndex];
					for (int column = 0; column < row.Length; column++)
					{
						object cell = row[column];
						// Null cells stay null here, whereas a null scalar operand becomes 0.0.
						if (cell == null)
						{
							continue;
						}
						TypeCode cellType = Type.GetTypeCode(cell.GetType());
						if (cellType == TypeCode.Boolean)
						{
							row[column] = (bool)cell ? -1.0 : 0.0;
						}
						else if (cellType == TypeCode.Double)
						{
							row[column] = -1.0 * (double)cell;
						}
						else if (cellType == TypeCode.DateTime)
						{
							row[column] = -1.0 * DateConverter.ToSerial((DateTime)cell, Context2.Workbook().DateSystem());
						}
						else
						{
							// Inside arrays, text and any other non-number cells become
							// ErrorValue3.Value even if they look numeric; scalar text is parsed
							// instead.
							row[column] = ErrorValue3.Value;
						}
					}
				}
				// The negated copy held in rows is returned, not the original operand.
				return rows;
			}
			case NodeKind3.Reference:
			{
				object operand = EvaluateRange(operandNode, context);
				if (operand == null)
				{
					return 0.0;
				}
				if (operand is ErrorValue3)
				{
					return operand;
				}
				TypeCode operandType = Type.GetTypeCode(operand.GetType());
				if (operandType == TypeCode.Boolean)
				{
					if (!(bool)operand)
					{
						return 0.0;
					}
					return -1.0;
				}
				switch (operandType)
				{
				case TypeCode.Double:
					return -1.0 * (double)operand;
				case TypeCode.DateTime:
					return -1.0 * DateConverter.ToSerial((DateTime)operand, Context2.Workbook().DateSystem());
				case TypeCode.String:
					if (!NameValidator.IsNumeric((string)operand))
					{
						return ErrorValue3.Value;
					}
					return -1.0 * double.Parse((string)operand);
				}
				if (!(operand is object[][]))
				{
					return ErrorValue3.Value;
				}
				// An array from a reference is negated only when IsArrayNode accepts the operand
				// node; otherwise the result is ErrorValue3.Value.
				if (!IsArrayNode(operandNode))
				{
					return ErrorValue3.Value;
				}
				object[][] rows = ArrayHelper.CopyJagged((object[][])operand);
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
				{
					object[] row = rows[rowIndex];
					for (int column = 0; column < row.Length; column++)
					{
						object cell = row[column];
						if (cell == null)
						{
							continue;
						}
						TypeCode cellType = Type.GetTypeCode(cell.GetType());
						if (cellType == TypeCode.Boolean)
						{
							row[column] = (bool)cell ? -1.0 : 0.0;
						}
						else if (cellType == TypeCode.Double)
						{
							row[column] = -1.0 * (double)cell;
						}
						else if (cellType == TypeCode.DateTime)
						{
							row[column] = -1.0 * DateConverter.ToSerial((DateTime)cell, Context2.Workbook().DateSystem());
						}
						else
						{
							row[column] = ErrorValue3.Value;
						}
					}
				}
				return rows;
			}
			// Function results are negated only as booleans or doubles; dates, text and arrays all
			// yield ErrorValue3.Value.
			case NodeKind3.Function:
			{
				object operand = Dispatch(operandNode, context);
				if (operand == null)
				{
					return 0.0;
				}
				if (operand is ErrorValue3)
				{
					return operand;
				}
				TypeCode operandType = Type.GetTypeCode(operand.GetType());
				if (operandType == TypeCode.Boolean)
				{
					if (!(bool)operand)
					{
						return 0.0;
					}
					return -1.0;
				}
				if (operandType == TypeCode.Double)
				{
					return -1.0 * (double)operand;
				}
				return ErrorValue3.Value;
			}
			default:
				// Operand nodes of any other kind make the negation evaluate to null.
				return null;
			}
		}
		SpreadsheetNode leftNode = (SpreadsheetNode)node.Children()[0];
		SpreadsheetNode rightNode = (SpreadsheetNode)node.Children()[1];
		object left;
		switch (leftNode.NodeKind())
		{
		case NodeKind3.Formula:
			left = EvaluateFormula(leftNode, context);
			break;
		case NodeKind3.Reference:
			left = EvaluateRange(leftNode, context);
			break;
		case NodeKind3.Function:
			left = Dispatch(leftNode, context);
			break;
		default:
			left = null;
			break;
		}
		object right;
		switch (rightNode.NodeKind())
		{
		case NodeKind3.Formula:
			right = EvaluateFormula(rightNode, context);
			break;
		case NodeKind3.Reference:
			right = EvaluateRange(rightNode, context);
			break;
		case NodeKind3.Function:
			right = Dispatch(rightNode, context);
			break;
		default:
			right = null;
			break;
		}
		// Both operands are passed raw, including null and error values, so all coercion for
		// subtraction happens inside BinaryOperators.Subtract.
		return BinaryOperators.Subtract(Context2, left, right, false);
	}

	private object EvaluateProduct(SpreadsheetNode node, EvaluationContext2 context)
	{
		SpreadsheetNode leftNode = (SpreadsheetNode)node.Children()[0];
		SpreadsheetNode rightNode = (SpreadsheetNode)node.Children()[1];
		object left;
		switch (leftNode.NodeKind())
		{
		case NodeKind3.Formula:
			left = EvaluateFormula(leftNode, context);
			break;
		case NodeKind3.Reference:
			left = EvaluateRange(leftNode, context);
			break;
		case NodeKind3.Function:
			left = Dispatch(leftNode, context);
			break;
		default:
			left = null;
			break;
		}
		object right;
		switch (rightNode.NodeKind())
		{
		case NodeKind3.Formula:
			right = EvaluateFormula(rightNode, context);
			break;
		case NodeKind3.Reference:
			right = EvaluateRange(rightNode, context);
			break;
		case NodeKind3.Function:
			right = Dispatch(rightNode, context);
			break;
		default:
			right = null;
			break;
		}
		// A null left operand counts as 0.0. An array on the left sends both raw operands to
		// ApplyPairwiseArrays before either side is converted.
		if (left != null)
		{
			if (left is Array)
			{
				return ArrayOperations.ApplyPairwiseArrays(Context2, left, right);
			}
			left = ValueConverter.ToNumber(left, Context2.Workbook().DateSystem());
		}
		else
		{
			left = 0.0;
		}
		if (left is ErrorValue3)
		{
			return left;
		}
		// An empty right operand makes the product 0.0 whatever the left value was.
		if (right == null)
		{
			return 0.0;
		}
		if (right is Array)
		{
			return ArrayOperations.ApplyPairwiseArrays(Context2, left, right);
		}
		right = ValueConverter.ToNumber(right, Context2.Workbook().DateSystem());
		if (right is ErrorValue3)
		{
			return right;
		}
		double leftNumber = (double)left;
		double rightNumber = (double)right;
		double product = leftNumber * rightNumber;
		// The negated test also catches NaN. NaN and magnitudes at or beyond decimal's range are
		// returned as is. Other products go through Convert.ToDecimal, which keeps 15 significant
		// digits, so 0.1 * 3 = 0.30000000000000004 comes back as 0.3.
		if (!(Math.Abs(product) < 7.922816251426434E+28))
		{
			return product;
		}
		return (double)Convert.ToDecimal(product);
	}

	private object EvaluateComparison(SpreadsheetNode node, EvaluationContext2 context)
	{
		SpreadsheetNode leftNode = (SpreadsheetNode)node.Children()[0];
		SpreadsheetNode rightNode = (SpreadsheetNode)node.Children()[1];
		object left;
		switch (leftNode.NodeKind())
		{
		case NodeKind3.Formula:
			left = EvaluateFormula(leftNode, context);
			break;
		case NodeKind3.Reference:
			left = EvaluateRange(leftNode, context);
			break;
		case NodeKind3.Function:
			left = Dispatch(leftNode, context);
			break;
		default:
			left = null;
			break;
		}
		// A null left operand becomes 0.0. A left error returns before the right operand is
		// evaluated at all.
		if (left == null)
		{
			left = 0.0;
		}
		else if (left is ErrorValue3)
		{
			return left;
		}
		object right;
		switch (rightNode.NodeKind())
		{
		case NodeKind3.Formula:
			right = EvaluateFormula(rightNode, context);
			break;
		case NodeKind3.Reference:
			right = EvaluateRange(rightNode, context);
			break;
		case NodeKind3.Function:
			right = Dispatch(rightNode, context);
			break;
		default:
			right = null;
			break;
		}
		// A null right operand gives ErrorValue3.Null, unlike the left side, which is treated as
		// 0.0.
		if (right == null)
		{
			return ErrorValue3.Null;
		}
		if (right is ErrorValue3)
		{
			return right;
		}
		// If either side is an array, the comparison is applied pairwise instead of through
		// BinaryOperators.Compare.
		if (left is Array || right is Array)
		{
			return ArrayOperations.ApplyPairwiseInto(Context2, left, right);
		}
		return BinaryOperators.Compare(Context2, left, right);
	}

	private object EvaluateTimeFraction(SpreadsheetNode node, EvaluationContext2 context)
	{
		object[] parts = new object[3];
		for (int index = 0; index < 3; index++)
		{
			SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[index];
			parts[index] = EvaluateScalar(argumentNode, context);
			parts[index] = ValueConverter.ToNumber(parts[index], Context2.Workbook().DateSystem());
			if (parts[index] is ErrorValue3)
			{
				return parts[index];
			}
			// A double argument is cut to an int toward zero. A date argument supplies its hour,
			// minute or second depending on its position.
			switch (Type.GetTypeCode(parts[index].GetType()))
			{
			case TypeCode.Double:
				parts[index] = (int)NumberConverter.ToDouble(parts[index]);
				break;
			case TypeCode.DateTime:
				switch (index)
				{
				case 0:
					parts[0] = ((DateTime)parts[0]).Hour;
					break;
				case 1:
					parts[1] = ((DateTime)parts[1]).Minute;
					break;
				case 2:
					parts[2] = ((DateTime)parts[2]).Second;
					break;
				}
				break;
			default:
				return ErrorValue3.Value;
			}
		}
		int hours = (int)parts[0];
		int minutes = (int)parts[1];
		int seconds = (int)parts[2];
		// Overflow carries upward and the hour wraps at 24. For 25, 90, 75: seconds 75 give 1
		// minute and 15 seconds, minutes 91 give 1 hour and 31 minutes, and 26 hours wrap to 2.
		// The result is 9075 / 86400.
		minutes += seconds / 60;
		seconds %= 60;
		hours += minutes / 60;
		minutes %= 60;
		hours %= 24;
		double fraction = (hours * 3600 + minutes * 60 + seconds) / 86400.0;
		// C# integer division and % keep the sign, so 0, 0, -30 leaves seconds at -30 and produces
		// a negative fraction, which is reported as ErrorValue3.Num.
		if (fraction < 0.0)
		{
			return ErrorValue3.Num;
		}
		return fraction;
	}

	private object EvaluateRounding(SpreadsheetNode node, EvaluationContext2 context)
	{
		int digits = 0;
		SpreadsheetNode valueNode = (SpreadsheetNode)node.Children()[0];
		object value = EvaluateScalar(valueNode, context);
		value = ValueConverter.ToNumber(value, Context2.Workbook().DateSystem());
		if (value is ErrorValue3)
		{
			return value;
		}
		object digitsValue = null;
		if (node.Children().Count == 2)
		{
			digitsValue = EvaluateScalar((SpreadsheetNode)node.Children()[1], context);
			digitsValue = ValueConverter.ToNumber(digitsValue, Context2.Workbook().DateSystem());
			if (digitsValue is ErrorValue3)
			{
				return digitsValue;
			}
		}
		double number = (double)value;
		// Zero returns before the digits argument is read.
		if (number == 0.0)
		{
			return number;
		}
		if (digitsValue != null)
		{
			digits = (int)NumberConverter.ToDouble(digitsValue);
		}
		// With no digits argument, or one that truncates to 0, the number is truncated toward
		// zero: floor for positives and ceiling for negatives.
		if (digits == 0)
		{
			if (number > 0.0)
			{
				return Math.Floor(number);
			}
			return Math.Ceiling(number);
		}
		if (digits > 0)
		{
			double magnitude = Math.Abs(number);
			string text = magnitude.ToString(CultureInfo.InvariantCulture);
			// Positive digits are cut from the invariant-culture decimal text, avoiding
			// floating-point scaling. For 3.14159 with 2 digits, the text is "3.14159" and the
			// point is at 1, so the result is 3 + 1/10 + 4/100 = 3.14. A number with no point, or
			// with no more decimals than requested, is returned unchanged.
			if (text.IndexOf('E') == -1)
			{
				int point = text.IndexOf('.');
				if (point == -1)
				{
					return number;
				}
				if (point + digits >= text.Length)
				{
					return number;
				}
				double truncated = Math.Floor(magnitude);
				double divisor = 10.0;
				for (int position = 1; position <= digits; position++)
				{
					// Subtracting 48 turns the ASCII digit character into its value.
					truncated += (text[position + point] - 48) / divisor;
					divisor *= 10.0;
				}
				if (number > 0.0)
				{
					return truncated;
				}
				return -truncated;
			}
		}
		// This branch handles negative digits and text in exponent form. scale is taken before
		// digits is clamped, so for 1234.5 with -2 the scale is 0.01 and floor(12.345) / 0.01
		// gives 1200. Math.Round then gets 0 digits.
		double scale = Math.Pow(10.0, (double)digits);
		if (digits < 0)
		{
			digits = 0;
		}
		if (number > 0.0)
		{
			return Math.Round(Math.Floor(number * scale) / scale, digits);
		}
		return Math.Round(Math.Ceiling(number * scale) / scale, digits);
	}

	private object EvaluateTextFunction(SpreadsheetNode node, EvaluationContext2 context, bool toUpper)
	{
		SpreadsheetNode argumentNode = (SpreadsheetNode)node.Children()[0];
		object value = EvaluateScalar(argumentNode, context);
		// An empty argument gives an empty string. Any non-error value, numbers included, is cased
		// through its ToString text.
		if (value == null)
		{
			return "";
		}
		if (value is ErrorValue3)
		{
			return value;
		}
		if (toUpper)
		{
			return value.ToString().ToUpper();
		}
		return value.ToString().ToLower();
	}
}
