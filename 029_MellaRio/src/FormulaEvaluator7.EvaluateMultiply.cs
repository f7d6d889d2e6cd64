/*
 * Evaluates formula-tree operator nodes: unary negation or a two-operand path, multiplication,
 * division, a time-of-day builder and digit truncation. Each method evaluates its child operands
 * by kind: Constant through EvaluateToken, Reference through DispatchByType, Function through
 * Evaluate, and any other kind as null. Null operands generally count as zero, and ErrorValue2
 * results are returned unchanged instead of being computed on. Date conversions all pass
 * Context.Document().xip() to the serial-date and numeric-text helpers.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator7
{
	private object EvaluateNode(DocumentNode node, Cell cell)
	{
		// A first payload byte of 4 selects the two-operand path, whose values go to
		// ApproximateMath.AddValues; any other value negates the first child alone.
		if (node.Payload()[0] == 4)
		{
			DocumentNode left = (DocumentNode)node.Children()[0];
			DocumentNode right = (DocumentNode)node.Children()[1];
			object leftValue;
			switch (left.Kind())
			{
			case OperandKind2.Constant:
				leftValue = EvaluateToken(left, cell);
				break;
			case OperandKind2.Reference:
				leftValue = DispatchByType(left, cell);
				break;
			case OperandKind2.Function:
				leftValue = Evaluate(left, cell);
				break;
			default:
				leftValue = null;
				break;
			}
			object rightValue;
			switch (right.Kind())
			{
			case OperandKind2.Constant:
				rightValue = EvaluateToken(right, cell);
				break;
			case OperandKind2.Reference:
				rightValue = DispatchByType(right, cell);
				break;
			case OperandKind2.Function:
				rightValue = Evaluate(right, cell);
				break;
			default:
				rightValue = null;
				break;
			}
			return ApproximateMath.AddValues(Context, leftValue, rightValue, false);
		}
		DocumentNode operand = (DocumentNode)node.Children()[0];
		object value;
		switch (operand.Kind())
		{
		case OperandKind2.Constant:
		{
			value = EvaluateToken(operand, cell);
			// An empty operand negates to 0.0, and TRUE maps to -1.0 and FALSE to 0.0.
			if (value == null)
			{
				return 0.0;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
				return (bool)value ? -1.0 : 0.0;
			case TypeCode.Double:
				return -1.0 * (double)value;
			case TypeCode.DateTime:
				return -1.0 * FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
			case TypeCode.String:
				// Constant text is negated only when IsNumericCandidate accepts it; double.Parse
				// then uses the current culture.
				if (!SpreadsheetUtilities.IsNumericCandidate((string)value))
				{
					return ErrorValue2.Value;
				}
				return -1.0 * double.Parse((string)value);
			}
			if (!(value is object[][]))
			{
				return ErrorValue2.Value;
			}
			// Rows are overwritten element by element, so the work is done on the array
			// CopyJaggedArray returns rather than on the evaluated value itself.
			object[][] rows = JaggedArrayUtil.CopyJaggedArray((object[][])value);
			for (int i = 0; i < rows.Length; i++)
			{
				object[] row = rows[i];
				for (int j = 0; j < row.Length; j++)
				{
					object item = row[j];
					// Null cells stay null; text and any other non-numeric element become
					// ErrorValue2.Value.
					if (item == null)
					{
						continue;
					}
					switch (Type.GetTypeCode(item.GetType()))
					{
					case TypeCode.Boolean:
						row[j] = (bool)item ? -1.0 : 0.0;
						break;
					case TypeCode.Double:
						row[j] = -1.0 * (double)item;
						break;
					case TypeCode.DateTime:
						row[j] = -1.0 * FormatDetector.ToSerialDate((DateTime)item, Context.Document().xip());
						break;
					default:
						row[j] = ErrorValue2.Value;
						break;
					}
				}
			}
			return rows;
		}
		case OperandKind2.Reference:
		{
			value = DispatchByType(operand, cell);
			if (value == null)
			{
				return 0.0;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
				if (!(bool)value)
				{
					return 0.0;
				}
				return -1.0;
			case TypeCode.Double:
				return -1.0 * (double)value;
			case TypeCode.DateTime:
				return -1.0 * FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
			// Unlike constants, text from a reference is never parsed and always yields
			// ErrorValue2.Value.
			case TypeCode.String:
				return ErrorValue2.Value;
			}
			// A reference array is negated only when IsInNamedScope holds for the operand;
			// otherwise the result is ErrorValue2.Value.
			if (!(value is object[][]) || !IsInNamedScope(operand))
			{
				return ErrorValue2.Value;
			}
			object[][] rows = JaggedArrayUtil.CopyJaggedArray((object[][])value);
			for (int i = 0; i < rows.Length; i++)
			{
				object[] row = rows[i];
				for (int j = 0; j < row.Length; j++)
				{
					object item = row[j];
					if (item == null)
					{
						continue;
					}
					switch (Type.GetTypeCode(item.GetType()))
					{
					case TypeCode.Boolean:
						row[j] = (bool)item ? -1.0 : 0.0;
						break;
					case TypeCode.Double:
						row[j] = -1.0 * (double)item;
						break;
					case TypeCode.DateTime:
						row[j] = -1.0 * FormatDetector.ToSerialDate((DateTime)item, Context.Document().xip());
						break;
					default:
						row[j] = ErrorValue2.Value;
						break;
					}
				}
			}
			return rows;
		}
		case OperandKind2.Function:
		{
			value = Evaluate(operand, cell);
			if (value == null)
			{
				return 0.0;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
				if (!(bool)value)
				{
					return 0.0;
				}
				return -1.0;
			case TypeCode.Double:
				return -1.0 * (double)value;
			case TypeCode.String:
			{
				// Text returned by a function is parsed only when the operand's upper-cased name
				// equals the string from RecordTableEnumerator.b; the parse uses double.TryParse
				// with the current culture. DateTime results from functions reach the default
				// branch and give ErrorValue2.Value.
				if (!MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4).Equals(operand.Name().ToUpper()))
				{
					return ErrorValue2.Value;
				}
				double parsed = 0.0;
				if (!double.TryParse(value.ToString(), out parsed))
				{
					return ErrorValue2.Value;
				}
				return -1.0 * parsed;
			}
			default:
				return ErrorValue2.Value;
			}
		}
		// Operands of any other kind give null rather than a number or an error.
		default:
			return null;
		}
	}

	/// <summary>
	/// Multiplies two operands, handing arrays to JaggedArrayMath.ApplyPairwise and scalars to a
	/// double product.
	/// </summary>
	private object EvaluateMultiply(DocumentNode node, Cell cell)
	{
		DocumentNode left = (DocumentNode)node.Children()[0];
		DocumentNode right = (DocumentNode)node.Children()[1];
		object obj;
		object obj2;
		switch (left.Kind())
		{
		case OperandKind2.Constant:
			obj = EvaluateToken(left, cell);
			break;
		case OperandKind2.Reference:
			obj = DispatchByType(left, cell);
			break;
		case OperandKind2.Function:
			obj = Evaluate(left, cell);
			break;
		default:
			obj = null;
			break;
		}
		switch (right.Kind())
		{
		case OperandKind2.Constant:
			obj2 = EvaluateToken(right, cell);
			break;
		case OperandKind2.Reference:
			obj2 = DispatchByType(right, cell);
			break;
		case OperandKind2.Function:
			obj2 = Evaluate(right, cell);
			break;
		default:
			obj2 = null;
			break;
		}
		if (obj == null)
		{
			obj = 0.0;
		}
		else
		{
			// A left array is dispatched before the right operand is examined, so a right-hand
			// error is left to ApplyPairwise.
			if (obj is Array)
			{
				return JaggedArrayMath.ApplyPairwise(Context, obj, obj2);
			}
			obj = FormulaHelper.ParseNumericText(obj, Context.Document().xip());
		}
		if (obj is ErrorValue2)
		{
			return obj;
		}
		// An empty right operand gives 0.0 whatever the left value was.
		if (obj2 == null)
		{
			return 0.0;
		}
		if (obj2 is Array)
		{
			return JaggedArrayMath.ApplyPairwise(Context, obj, obj2);
		}
		obj2 = FormulaHelper.ParseNumericText(obj2, Context.Document().xip());
		if (obj2 is ErrorValue2)
		{
			return obj2;
		}
		// These casts rely on ParseNumericText yielding a double for any non-error input.
		double num = (double)obj;
		double num2 = (double)obj2;
		double num3 = num * num2;
		// Products below roughly decimal.MaxValue are passed through decimal, which
		// Convert.ToDecimal rounds to 15 significant digits; 0.1 * 3 gives 0.30000000000000004 and
		// returns 0.3. Larger magnitudes skip the conversion, which would overflow.
		if (Math.Abs(num3) < 7.922816251426434E+28)
		{
			return (double)Convert.ToDecimal(num3);
		}
		return num3;
	}

	/// <summary>
	/// Divides the left operand by the right one, with arrays handled by
	/// JaggedArrayMath.UpdateInPlace.
	/// </summary>
	private object EvaluateBinaryOperation(DocumentNode node, Cell cell)
	{
		DocumentNode left = (DocumentNode)node.Children()[0];
		DocumentNode right = (DocumentNode)node.Children()[1];
		object obj;
		object obj2;
		switch (left.Kind())
		{
		case OperandKind2.Constant:
			obj = EvaluateToken(left, cell);
			break;
		case OperandKind2.Reference:
			obj = DispatchByType(left, cell);
			break;
		case OperandKind2.Function:
			obj = Evaluate(left, cell);
			break;
		default:
			obj = null;
			break;
		}
		// A left-hand error returns before the right operand is evaluated at all.
		if (obj == null)
		{
			obj = 0.0;
		}
		else if (obj is ErrorValue2)
		{
			return obj;
		}
		switch (right.Kind())
		{
		case OperandKind2.Constant:
			obj2 = EvaluateToken(right, cell);
			break;
		case OperandKind2.Reference:
			obj2 = DispatchByType(right, cell);
			break;
		case OperandKind2.Function:
			obj2 = Evaluate(right, cell);
			break;
		default:
			obj2 = null;
			break;
		}
		// An empty divisor gives ErrorValue2.DivisionByZero instead of being treated as zero.
		if (obj2 == null)
		{
			return ErrorValue2.DivisionByZero;
		}
		if (obj2 is ErrorValue2)
		{
			return obj2;
		}
		if (obj is Array || obj2 is Array)
		{
			return JaggedArrayMath.UpdateInPlace(Context, obj, obj2);
		}
		return ApproximateMath.DivideValues(Context, obj, obj2);
	}

	private object EvaluateTime(DocumentNode node, Cell cell)
	{
		// Slots 0, 1 and 2 hold hour, minute and second.
		object[] array = new object[3];
		for (int i = 0; i < 3; i++)
		{
			DocumentNode part = (DocumentNode)node.Children()[i];
			array[i] = ResolveValue(part, cell);
			array[i] = FormulaHelper.ParseNumericText(array[i], Context.Document().xip());
			if (array[i] is ErrorValue2)
			{
				return array[i];
			}
			switch (Type.GetTypeCode(array[i].GetType()))
			{
			case TypeCode.Double:
				// The int cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
				array[i] = (int)ValueConverter.ToDouble(array[i]);
				break;
			// A date-time argument contributes only the component matching its position.
			case TypeCode.DateTime:
				switch (i)
				{
				case 0:
					array[0] = ((DateTime)array[0]).Hour;
					break;
				case 1:
					array[1] = ((DateTime)array[1]).Minute;
					break;
				case 2:
					array[2] = ((DateTime)array[2]).Second;
					break;
				}
				break;
			default:
				return ErrorValue2.Value;
			}
		}
		int num2 = (int)array[0];
		int num3 = (int)array[1];
		int num4 = (int)array[2];
		// Overflow carries upward: (25, 70, 130) becomes 26:12:10, then 2:12:10 after the modulo
		// 24, which is 7930/86400, about 0.0918.
		num3 += num4 / 60;
		num4 %= 60;
		num2 += num3 / 60;
		num3 %= 60;
		num2 %= 24;
		double num5 = (num2 * 3600 + num3 * 60 + num4) / 86400.0;
		// Negative parts can push the total below zero, as with (0, 0, -30), which gives
		// ErrorValue2.Number.
		if (num5 < 0.0)
		{
			return ErrorValue2.Number;
		}
		return num5;
	}

	/// <summary>
	/// Cuts a number to a number of decimal places, truncating toward zero instead of rounding; the
	/// digit count defaults to 0 when omitted.
	/// </summary>
	private object EvaluateRound(DocumentNode node, Cell cell)
	{
		int b = 0;
		DocumentNode first = (DocumentNode)node.Children()[0];
		object obj = ResolveValue(first, cell);
		obj = FormulaHelper.ParseNumericText(obj, Context.Document().xip());
		if (obj is ErrorValue2)
		{
			return obj;
		}
		object digits = null;
		if (node.Children().Count == 2)
		{
			digits = ResolveValue((DocumentNode)node.Children()[1], cell);
			digits = FormulaHelper.ParseNumericText(digits, Context.Document().xip());
			if (digits is ErrorValue2)
			{
				return digits;
			}
		}
		double a = (double)obj;
		if (a == 0.0)
		{
			return a;
		}
		if (digits != null)
		{
			// The digit count is itself truncated, so 1.7 means one place.
			b = (int)ValueConverter.ToDouble(digits);
		}
		if (b != 0)
		{
			if (b > 0)
			{
				double magnitude = Math.Abs(a);
				// Positive places are copied from the invariant-culture text to avoid binary
				// error: -2.789 with 2 places reads "2.789", adds 7/10 and 8/100 to 2, and returns
				// -2.78. Text in exponent form falls through to the power-of-ten path.
				string text = magnitude.ToString(CultureInfo.InvariantCulture);
				if (text.IndexOf('E') == -1)
				{
					int num3 = text.IndexOf('.');
					// With no decimal point or too few digits after it, the value is already exact
					// and is returned as is.
					if (num3 == -1 || num3 + b >= text.Length)
					{
						return a;
					}
					double num4 = Math.Floor(magnitude);
					double num5 = 10.0;
					int num6 = 1;
					while (num6 <= b)
					{
						num4 += (text[num3 + num6] - 48) / num5;
						num5 *= 10.0;
						num6++;
					}
					if (a > 0.0)
					{
						return num4;
					}
					return -num4;
				}
			}
			// For negative places the scale is a fraction: 1234.5 with -2 scales to 12.345, floors
			// to 12 and divides back to 1200, and Math.Round then uses 0 places.
			double num2 = Math.Pow(10.0, b);
			if (b < 0)
			{
				b = 0;
			}
			if (a > 0.0)
			{
				return Math.Round(Math.Floor(a * num2) / num2, b);
			}
			return Math.Round(Math.Ceiling(a * num2) / num2, b);
		}
		// With zero places, positive values take Math.Floor and the rest Math.Ceiling, both toward
		// zero.
		if (!(a > 0.0))
		{
			return Math.Ceiling(a);
		}
		return Math.Floor(a);
	}
}
