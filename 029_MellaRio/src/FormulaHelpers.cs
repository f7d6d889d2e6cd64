/*
 * Static helpers used while evaluating spreadsheet formulas: they convert raw operands into typed
 * arrays, build and test criteria, compare values across types and resolve references. Most entry
 * points first call Calculate on each operand with the shared FormulaEvaluationCell, then branch
 * on DataType and return either a value or an ErrorToken. The Fill and Read methods share one
 * errorCode rule: a positive code turns blanks, gaps and non-numeric items into that error, zero
 * skips them but passes errors on, and a negative code also skips errors. ParseToken builds a
 * criteria node that MatchesCriteria later evaluates against each candidate value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal abstract class FormulaHelpers
{
	/// <summary>
	/// Reads one item from a range, stretching a single-row or single-column range to any index.
	/// For example, a 1x3 range read at (5, 2) gives Locate(0, 2), while a 2x3 range read at row 5
	/// gives RefError. A null collection gives null.
	/// </summary>
	public static IRangeFormatter ReadSlice(IRowCollection rows, FormulaEvaluationCell context, OperandKind kind, int rowIndex, int columnIndex)
	{
		if (rows == null)
		{
			return null;
		}
		int rowCount = rows.RowCount();
		int columnCount = rows.ColumnCount();
		IRangeFormatter result = null;
		// A row index past the end is allowed only when there is exactly one row, which is then
		// reused; the column index follows the same rule.
		if (rowIndex >= rowCount)
		{
			if (rowCount != 1)
			{
				return ErrorToken.RefError;
			}
			if (columnIndex >= columnCount)
			{
				if (columnCount != 1)
				{
					return ErrorToken.RefError;
				}
				result = rows.Locate(0, 0);
			}
			else
			{
				result = rows.Locate(0, columnIndex);
			}
		}
		else if (columnIndex >= columnCount)
		{
			if (columnCount != 1)
			{
				return ErrorToken.RefError;
			}
			result = rows.Locate(rowIndex, 0);
		}
		else
		{
			result = rows.Locate(rowIndex, columnIndex);
		}
		return result;
	}

	/// <summary>
	/// Resolves text through RecordParser3 against the context's document. A date entry becomes a
	/// date value through the context, a number entry becomes a NumberValue2, and anything else, or
	/// text that does not resolve, gives null.
	/// </summary>
	public static NumberValue2 ParseNumberOrDate(string text, FormulaEvaluationCell context)
	{
		Annotation entry = RecordParser3.ResolveEntry(text, context.Source.Document());
		if (entry == null)
		{
			return null;
		}
		ValueKind8 kind = entry.GetKind();
		if (kind == ValueKind8.DateTime)
		{
			return context.CreateDateValue((DateTime)entry.GetValue());
		}
		if (kind == ValueKind8.Number)
		{
			return new NumberValue2((double)entry.GetValue());
		}
		return null;
	}

	/// <summary>
	/// Same lookup as ParseNumberOrDate, but only date entries produce a value; numbers and other
	/// kinds give null.
	/// </summary>
	public static NumberValue2 ParseCellValue(string text, FormulaEvaluationCell context)
	{
		Annotation entry = RecordParser3.ResolveEntry(text, context.Source.Document());
		if (entry == null)
		{
			return null;
		}
		ValueKind8 kind = entry.GetKind();
		if (kind == ValueKind8.DateTime)
		{
			return context.CreateDateValue((DateTime)entry.GetValue());
		}
		return null;
	}

	/// <summary>
	/// Builds a comparison node from a criteria operand: the node type comes from a leading
	/// operator and the right child from the rest of the text. For example, "&gt;=5" gives a
	/// GreaterOrEqualToken whose right child is the number 5, while "abc" gives an EqualToken whose
	/// right child is the text "abc". A null criterion compares against zero, a non-text criterion
	/// is used directly with equality, and empty text compares against TextCriteria.Empty2.
	/// </summary>
	public static Node ParseToken(IRangeFormatter criteria, FormulaEvaluationCell context)
	{
		Node node;
		if (criteria != null)
		{
			criteria = criteria.Calculate(context);
		}
		if (criteria == null)
		{
			node = new EqualToken();
			node.SetRightChild(NumberValue2.Zero, false);
			return node;
		}
		if (criteria.DataType() != SlotKind.Text)
		{
			node = new EqualToken();
			node.SetRightChild(criteria, false);
			return node;
		}
		string text = ((TextCriteria)criteria).Text;
		if (text.Equals(""))
		{
			node = new EqualToken();
			node.SetRightChild(TextCriteria.Empty2, false);
			return node;
		}
		int start = 0;
		// The two-character operators are checked before their one-character prefixes, so "<>" and
		// "<=" are not read as "<" followed by text. Text with no leading operator keeps start at
		// 0, so the whole text becomes the operand.
		switch (text[0])
		{
			case '<':
				if (text.Length > 1 && text[1] == '=')
				{
					node = new LessOrEqualToken();
					start = 2;
				}
				else if (text.Length > 1 && text[1] == '>')
				{
					node = new NotEqualToken();
					start = 2;
				}
				else
				{
					node = new LessThanToken();
					start = 1;
				}
				break;
			case '=':
				node = new EqualToken();
				start = 1;
				break;
			case '>':
				if (text.Length > 1 && text[1] == '=')
				{
					node = new GreaterOrEqualToken();
					start = 2;
				}
				else
				{
					node = new GreaterThanToken();
					start = 1;
				}
				break;
			default:
				node = new EqualToken();
				break;
		}
		// An operator with nothing after it, such as "<" alone, returns the node with no right
		// child set.
		if (start >= text.Length)
		{
			return node;
		}
		string operand = text.Substring(start);
		// The operand is tried in a fixed order: number or date, then the decoded keywords (after
		// upper-casing), then an error keyword, and finally plain text.
		IRangeFormatter value = ParseNumberOrDate(operand, context);
		if (value == null)
		{
			string upper = operand.ToUpper();
			if (upper.Equals(RecordTableEnumerator.Decode("", 13)))
			{
				value = BoolToken.True;
			}
			else if (upper.Equals(RecordTableEnumerator.Decode("", 13)))
			{
				value = BoolToken.False;
			}
			else
			{
				ErrorToken error = FromKeyword(operand);
				if (error.ErrorCode != ErrorValue2.None)
				{
					value = error;
				}
				else
				{
					TextCriteria textValue = new TextCriteria(operand);
					byte code = node.TokenCode();
					// Only nodes with token code 11 or 14 have their text operand compiled with
					// the context before use.
					if (code == 11 || code == 14)
					{
						textValue.Compile(context);
					}
					value = textValue;
				}
			}
		}
		node.SetRightChild(value, false);
		return node;
	}

	/// <summary>
	/// Writes a fresh copy of the context into the cell instead of the caller's instance.
	/// </summary>
	public static void ApplyContext(Cell cell, FormulaEvaluationCell context)
	{
		FormulaEvaluationCell copy = new FormulaEvaluationCell(context);
		cell.WriteRecord(copy);
	}

	/// <summary>
	/// A null cell gives null. A cell that is a record and is readable in this context is read with
	/// a copied context; any other cell yields its empty value.
	/// </summary>
	public static IRangeFormatter ResolveSource(Cell cell, FormulaEvaluationCell context)
	{
		if (cell == null)
		{
			return null;
		}
		if (cell.IsRecord() && cell.IsReadable(context))
		{
			return cell.ReadValue(new FormulaEvaluationCell(context));
		}
		return cell.CreateEmptyValue(context);
	}

	public static IRangeFormatter FromDateTime(DateTime value, FormulaEvaluationCell context)
	{
		return context.CreateDateValue(value);
	}

	/// <summary>
	/// Turns a CLR object into a formula value. Only bool, int, double, DateTime, string and
	/// ErrorValue2 get special handling; any other type, including long or decimal, becomes text
	/// through ToString. Zero ints and doubles reuse the shared NumberValue2.Zero.
	/// </summary>
	public static IRangeFormatter WrapValue(object value, FormulaEvaluationCell context)
	{
		if (value == null)
		{
			return null;
		}
		if (value is ErrorValue2)
		{
			return FromErrorKind((ErrorValue2)value);
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			if ((bool)value)
			{
				return BoolToken.True;
			}
			return BoolToken.False;
		}
		if (typeCode == TypeCode.Int32)
		{
			int integer = (int)value;
			if (integer == 0)
			{
				return NumberValue2.Zero;
			}
			return new NumberValue2(integer);
		}
		switch (typeCode)
		{
			case TypeCode.Double:
				double real = (double)value;
				if (real == 0d)
				{
					return NumberValue2.Zero;
				}
				return new NumberValue2(real);
			case TypeCode.DateTime:
				return FromDateTime((DateTime)value, context);
			case TypeCode.String:
				// A string that matches an error keyword becomes that ErrorToken; any other string
				// stays text.
				ErrorToken error = FromKeyword((string)value);
				if (error.ErrorCode != ErrorValue2.None)
				{
					return error;
				}
				return new TextCriteria((string)value);
			default:
				return new TextCriteria(value.ToString());
		}
	}

	/// <summary>
	/// Evaluates both operands in the context first, so references and formulas are compared by
	/// their results, then defers to CompareOperands.
	/// </summary>
	public static int CompareValues(IRangeFormatter left, IRangeFormatter right, FormulaEvaluationCell context, bool ignoreCase)
	{
		if (left != null)
		{
			left = left.Calculate(context);
		}
		if (right != null)
		{
			right = right.Calculate(context);
		}
		return CompareOperands(left, right, ignoreCase);
	}

	/// <summary>
	/// Three-way comparison that orders numbers below text and text below booleans, with false
	/// below true. A null operand compares as zero through GetSign: null against 5 gives -1, and
	/// null against empty text gives 0. Types outside these three are logged and give -1.
	/// </summary>
	public static int CompareOperands(IRangeFormatter left, IRangeFormatter right, bool ignoreCase)
	{
		if (left == null)
		{
			if (right == null)
			{
				return 0;
			}
			return -GetSign(right);
		}
		if (right == null)
		{
			return GetSign(left);
		}
		switch (right.DataType())
		{
			case SlotKind.Boolean:
				return CompareWithBoolean(left, ((BoolToken)right).BooleanValue());
			case SlotKind.Text:
				switch (left.DataType())
				{
					case SlotKind.Boolean:
						return 1;
					case SlotKind.Text:
						// string.Compare is always called with case ignored; the ignoreCase flag
						// only controls whether the SameAs check can return equality first.
						if (ignoreCase && ((TextCriteria)left).SameAs((TextCriteria)right))
						{
							return 0;
						}
						return string.Compare((string)left.Value(), (string)right.Value(), true);
					case SlotKind.Number:
						return -1;
				}
				ErrorLog.LogMessage("What else? " + left.DataType());
				return -1;
			case SlotKind.Number:
				return CompareWithNumber(left, ((NumberValue2)right).Value47);
		}
		ErrorLog.LogMessage("What else? " + right.DataType());
		return -1;
	}

	/// <summary>
	/// Returns the sign of value minus number. Booleans and text always rank above numbers. Two
	/// numbers within ApproximateMath tolerance count as equal before the strict greater-than and
	/// less-than checks are made.
	/// </summary>
	private static int CompareWithNumber(IRangeFormatter value, double number)
	{
		switch (value.DataType())
		{
			case SlotKind.Boolean:
				return 1;
			case SlotKind.Text:
				return 1;
			case SlotKind.Number:
				double current = ((NumberValue2)value).Value47;
				if (ApproximateMath.AreApproximatelyEqual(current, number))
				{
					return 0;
				}
				if (current > number)
				{
					return 1;
				}
				if (current < number)
				{
					return -1;
				}
				return 0;
		}
		ErrorLog.LogMessage(RecordTableEnumerator.Decode("", 7) + value.DataType());
		return -1;
	}

	/// <summary>
	/// Compares value with flag. Text and numbers always rank below a boolean; for two booleans,
	/// false against true gives -1 and true against false gives 1.
	/// </summary>
	private static int CompareWithBoolean(IRangeFormatter value, bool flag)
	{
		switch (value.DataType())
		{
			case SlotKind.Boolean:
				bool booleanValue = ((BoolToken)value).BooleanValue();
				if (flag == booleanValue)
				{
					return 0;
				}
				if (flag)
				{
					return -1;
				}
				return 1;
			case SlotKind.Text:
			case SlotKind.Number:
				return -1;
		}
		ErrorLog.LogMessage("Should never get here" + value.DataType());
		return -1;
	}

	/// <summary>
	/// Sign of a value compared with blank: a true boolean and non-empty text give 1, false and
	/// empty text give 0, and numbers give their own sign. Unknown types are logged and treated as
	/// positive.
	/// </summary>
	private static int GetSign(IRangeFormatter value)
	{
		switch (value.DataType())
		{
			case SlotKind.Boolean:
				if (((BoolToken)value).BooleanValue())
				{
					return 1;
				}
				return 0;
			case SlotKind.Text:
				string text = (string)value.Value();
				if (text.Equals(""))
				{
					return 0;
				}
				return 1;
			case SlotKind.Number:
				double num = ((NumberValue2)value).Value47;
				if (num < 0d)
				{
					return -1;
				}
				if (num > 0d)
				{
					return 1;
				}
				return 0;
		}
		ErrorLog.LogMessage(RecordTableEnumerator.Decode("", 12) + value.DataType());
		return 1;
	}

	/// <summary>
	/// Tests a value against a criteria node from ParseToken. Both sides are evaluated first, and
	/// mismatched types are decided by token code alone: code 14 matches and other codes fail. Only
	/// when the types agree is the value placed into the node's left child and the node evaluated.
	/// This changes the node, so reusing it overwrites the previous left child.
	/// </summary>
	public static bool MatchesCriteria(IRangeFormatter value, Node criteria, FormulaEvaluationCell context)
	{
		IRangeFormatter operand = criteria.RightChild();
		if (operand != null)
		{
			operand = operand.Calculate(context);
		}
		if (value != null)
		{
			value = value.Calculate(context);
		}
		if (value == null)
		{
			return MatchesBlank(operand, criteria.TokenCode());
		}
		if (operand == null)
		{
			return criteria.TokenCode() == 14;
		}
		// Error values match only error operands, and only under codes 11 and 14, where the error
		// codes are compared for equality or inequality. Under any other code an error value never
		// matches.
		switch (value.DataType())
		{
			case SlotKind.Error:
				if (operand.DataType() != SlotKind.Error)
				{
					return criteria.TokenCode() == 14;
				}
				if (criteria.TokenCode() == 11)
				{
					return ((ErrorToken)operand).ErrorCode == ((ErrorToken)value).ErrorCode;
				}
				if (criteria.TokenCode() == 14)
				{
					return ((ErrorToken)operand).ErrorCode != ((ErrorToken)value).ErrorCode;
				}
				return false;
			case SlotKind.Boolean:
				switch (operand.DataType())
				{
					case SlotKind.Boolean:
						break;
					// A boolean tested against text is first replaced by decoded keyword text, so
					// the node then compares text with text.
					case SlotKind.Text:
						string text;
						if (((BoolToken)value).BooleanValue())
						{
							text = RecordTableEnumerator.Decode("", 19);
						}
						else
						{
							text = RecordTableEnumerator.Decode("", 19);
						}
						value = new TextCriteria(text);
						break;
					default:
						return criteria.TokenCode() == 14;
				}
				break;
			case SlotKind.Text:
				switch (operand.DataType())
				{
					case SlotKind.Text:
						// For text against text, codes 11 and 14 are decided by SameAs. Other
						// codes fall through to the node's own evaluation.
						byte code = criteria.TokenCode();
						if (code == 11)
						{
							return ((TextCriteria)operand).SameAs((TextCriteria)value);
						}
						if (code == 14)
						{
							return !((TextCriteria)operand).SameAs((TextCriteria)value);
						}
						break;
					case SlotKind.Number:
						// Text is checked against a number only under code 11, by parsing the text
						// as a number or date and comparing within tolerance. Text that does not
						// parse never matches.
						if (criteria.TokenCode() != 11)
						{
							return criteria.TokenCode() == 14;
						}
						NumberValue2 number = ParseNumberOrDate(((TextCriteria)value).Text, context);
						if (number == null)
						{
							return false;
						}
						return ApproximateMath.AreApproximatelyEqual(number.Value47, ((NumberValue2)operand).Value47);
					default:
						return criteria.TokenCode() == 14;
				}
				break;
		}
		if (value.DataType() != operand.DataType())
		{
			return criteria.TokenCode() == 14;
		}
		criteria.SetLeftChild(value, false);
		IRangeFormatter result = criteria.Calculate(context);
		// A node that does not evaluate to a boolean counts as no match.
		if (result.DataType() != SlotKind.Boolean)
		{
			return false;
		}
		return ((BoolToken)result).BooleanValue();
	}

	/// <summary>
	/// Blank-value rule: under code 11 a blank matches a missing operand or empty text, under code
	/// 14 it matches non-empty text or any non-text operand, and under any other code it never
	/// matches.
	/// </summary>
	private static bool MatchesBlank(IRangeFormatter operand, byte code)
	{
		if (code == 11)
		{
			if (operand == null)
			{
				return true;
			}
			if (operand.DataType() != SlotKind.Text)
			{
				return false;
			}
			return "".Equals(((TextCriteria)operand).Text);
		}
		if (code == 14)
		{
			if (operand == null)
			{
				return false;
			}
			if (operand.DataType() != SlotKind.Text)
			{
				return true;
			}
			return !"".Equals(((TextCriteria)operand).Text);
		}
		return false;
	}

	/// <summary>
	/// Bit tests on MarkerKind. The Fill and Read methods use the Third bit to decide whether
	/// blanks become zero.
	/// </summary>
	public static bool HasFirstFlag(MarkerKind flags)
	{
		return (flags & MarkerKind.First) != 0;
	}

	public static bool HasSecondFlag(MarkerKind flags)
	{
		return (flags & MarkerKind.Second) != 0;
	}

	public static bool HasThirdFlag(MarkerKind flags)
	{
		return (flags & MarkerKind.Third) != 0;
	}

	/// <summary>
	/// Converts values.Length arguments, starting at args[offset], into doubles; args must hold at
	/// least offset + values.Length entries. It returns null on success, or the first error met,
	/// with earlier slots already written. A blank becomes 0 only when the Third flag is set, and
	/// otherwise gives ValueError.
	/// </summary>
	public static ErrorToken FillDoubles(IRangeFormatter[] args, FormulaEvaluationCell context, int offset, double[] values, MarkerKind flags)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IRangeFormatter arg = args[i + offset];
			if (arg != null)
			{
				arg = arg.Calculate(context);
			}
			if (arg == null)
			{
				if (!HasThirdFlag(flags))
				{
					return ErrorToken.ValueError;
				}
				values[i] = 0d;
				continue;
			}
			if (arg.DataType() == SlotKind.Error)
			{
				return (ErrorToken)arg;
			}
			NumberValue2 number = arg.ToNumber(context, flags);
			if (number == null)
			{
				return ErrorToken.ValueError;
			}
			values[i] = number.Value47;
		}
		return null;
	}

	/// <summary>
	/// Like FillDoubles, but a blank always becomes false, and a value that cannot be read as a
	/// boolean gives ValueError.
	/// </summary>
	public static ErrorToken FillBooleans(IRangeFormatter[] args, FormulaEvaluationCell context, int offset, bool[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IRangeFormatter arg = args[i + offset];
			if (arg != null)
			{
				arg = arg.Calculate(context);
			}
			if (arg == null)
			{
				values[i] = false;
				continue;
			}
			if (arg.DataType() == SlotKind.Error)
			{
				return (ErrorToken)arg;
			}
			BoolToken flag = arg.ToBoolean(context);
			if (flag == null)
			{
				return ErrorToken.ValueError;
			}
			values[i] = flag.BooleanValue();
		}
		return null;
	}

	/// <summary>
	/// Like FillDoubles, but a blank always becomes the empty string, and a value with no text form
	/// gives ValueError.
	/// </summary>
	public static ErrorToken FillStrings(IRangeFormatter[] args, FormulaEvaluationCell context, int offset, string[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IRangeFormatter arg = args[i + offset];
			if (arg != null)
			{
				arg = arg.Calculate(context);
			}
			if (arg == null)
			{
				values[i] = "";
				continue;
			}
			if (arg.DataType() == SlotKind.Error)
			{
				return (ErrorToken)arg;
			}
			TextCriteria text = arg.Lookup(context);
			if (text == null)
			{
				return ErrorToken.ValueError;
			}
			values[i] = text.Text;
		}
		return null;
	}

	/// <summary>
	/// Converts arguments into dates through serial numbers. A blank is a RefError unless the Third
	/// flag is set, in which case it becomes serial 0. Numbers are read with all three flags,
	/// whatever flags were passed in, and serials outside the context's range give NumError.
	/// </summary>
	public static ErrorToken FillDates(IRangeFormatter[] args, FormulaEvaluationCell context, int offset, DateTime[] values, MarkerKind flags)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IRangeFormatter arg = args[i + offset];
			if (arg != null)
			{
				arg = arg.Calculate(context);
			}
			if (arg == null)
			{
				if (!HasThirdFlag(flags))
				{
					return ErrorToken.RefError;
				}
				values[i] = context.FromSerialNumber(0d);
				continue;
			}
			if (arg.DataType() == SlotKind.Error)
			{
				return (ErrorToken)arg;
			}
			NumberValue2 number = arg.ToNumber(context, MarkerKind.First | MarkerKind.Second | MarkerKind.Third);
			if (number == null)
			{
				return ErrorToken.ValueError;
			}
			if (!context.IsWithinRange(number.Value47))
			{
				return ErrorToken.NumError;
			}
			values[i] = context.FromSerialNumber(number.Value47);
		}
		return null;
	}

	/// <summary>
	/// Parses arguments as complex numbers. All text arguments must carry the same Units as the
	/// first text argument, so mixed units give NumError. A plain number becomes a real value with
	/// zero imaginary part. Blanks, other types and any parse exception give NumError.
	/// </summary>
	public static ErrorToken FillSeries(IRangeFormatter[] args, FormulaEvaluationCell context, int offset, ComplexNumber[] values)
	{
		string units = null;
		for (int i = 0; i < values.Length; i++)
		{
			IRangeFormatter arg = args[i + offset];
			if (arg != null)
			{
				arg = arg.Calculate(context);
			}
			if (arg == null)
			{
				return ErrorToken.NumError;
			}
			switch (arg.DataType())
			{
				case SlotKind.Error:
					return (ErrorToken)arg;
				case SlotKind.Text:
					try
					{
						values[i] = new ComplexNumber(((TextCriteria)arg).Text);
						if (units == null)
						{
							units = values[i].Units;
						}
						if (!units.Equals(values[i].Units))
						{
							return ErrorToken.NumError;
						}
					}
					catch
					{
						return ErrorToken.NumError;
					}
					break;
				case SlotKind.Number:
					values[i] = new ComplexNumber(((NumberValue2)arg).Value47, 0d);
					break;
				default:
					return ErrorToken.NumError;
			}
		}
		return null;
	}

	/// <summary>
	/// Converts each argument into a row collection without evaluating it first. A null argument
	/// fails with errorCode when that is positive; otherwise its slot is left unset.
	/// </summary>
	public static ErrorToken FillArrays(IRangeFormatter[] args, FormulaEvaluationCell context, int offset, IRowCollection[] values, OperandKind kind, int errorCode)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IRangeFormatter arg = args[i + offset];
			if (arg == null)
			{
				if (errorCode > 0)
				{
					return FromErrorCode(errorCode);
				}
				continue;
			}
			if (arg.DataType() == SlotKind.Error)
			{
				return (ErrorToken)arg;
			}
			values[i] = arg.ToRows(context, kind);
			// A collection whose Kind is 0 is treated as an error holder, and its first item is
			// returned as the ErrorToken.
			if ((int)values[i].Kind() == 0)
			{
				return (ErrorToken)values[i].Locate(0, 0);
			}
		}
		return null;
	}

	/// <summary>
	/// Builds one double row per argument from its range. When fill is set, each row is pre-set to
	/// fillValue and ReadVector keeps item positions. When errorCode is 0, a row is trimmed to the
	/// count ReadVector reports: a rank of 5 with only 3 numeric items and fill off gives a row of
	/// length 3.
	/// </summary>
	public static ErrorToken FillMatrix(IRangeFormatter[] args, FormulaEvaluationCell context, int offset, double[][] matrix, MarkerKind flags, int errorCode, bool fill, double fillValue)
	{
		for (int i = 0; i < matrix.Length; i++)
		{
			IRangeFormatter arg = args[i + offset];
			if (arg == null)
			{
				if (errorCode > 0)
				{
					return FromErrorCode(errorCode);
				}
				continue;
			}
			if (arg.DataType() == SlotKind.Error)
			{
				return (ErrorToken)arg;
			}
			IRowCollection rows = arg.ToRows(context, OperandKind.Range);
			if ((int)rows.Kind() == 0)
			{
				return (ErrorToken)rows.Locate(0, 0);
			}
			double[] values = new double[rows.Rank()];
			if (fill)
			{
				for (int j = 0; j < values.Length; j++)
				{
					values[j] = fillValue;
				}
			}
			// The collection is reset before reading so that ReadVector's MoveNext loop starts at
			// the first item.
			rows.Reset();
			IRangeFormatter result = ReadVector(rows, values, context, flags, errorCode, fill);
			if (result.DataType() == SlotKind.Error)
			{
				return (ErrorToken)result;
			}
			if (errorCode == 0)
			{
				int count = (int)((NumberValue2)result).Value47;
				if (count < values.Length)
				{
					double[] trimmed = new double[count];
					Array.Copy(values, 0, trimmed, 0, count);
					values = trimmed;
				}
			}
			matrix[i] = values;
		}
		return null;
	}

	/// <summary>
	/// Builds one table per argument, sized by the range's row and column counts. Cells are pre-set
	/// to fillValue only when errorCode is not positive, since a positive code requires every cell
	/// to be read, zero-filled or reported as an error by ReadMatrix.
	/// </summary>
	public static ErrorToken FillCube(IRangeFormatter[] args, FormulaEvaluationCell context, int offset, double[][][] cube, MarkerKind flags, int errorCode, double fillValue)
	{
		for (int i = 0; i < cube.Length; i++)
		{
			IRangeFormatter arg = args[i + offset];
			if (arg == null)
			{
				if (errorCode <= 0)
				{
					continue;
				}
				return FromErrorCode(errorCode);
			}
			if (arg.DataType() == SlotKind.Error)
			{
				return (ErrorToken)arg;
			}
			IRowCollection rows = arg.ToRows(context, OperandKind.Range);
			if ((int)rows.Kind() == 0)
			{
				return (ErrorToken)rows.Locate(0, 0);
			}
			double[][] table = new double[rows.RowCount()][];
			int columnCount = rows.ColumnCount();
			for (int row = 0; row < table.Length; row++)
			{
				table[row] = new double[columnCount];
				if (errorCode > 0)
				{
					continue;
				}
				for (int column = 0; column < columnCount; column++)
				{
					table[row][column] = fillValue;
				}
			}
			rows.Reset();
			ErrorToken error = ReadMatrix(rows, table, context, flags, errorCode);
			if (error != null)
			{
				return error;
			}
			cube[i] = table;
		}
		return null;
	}

	/// <summary>
	/// Copies numeric items from the collection into values, which must have room for every item
	/// the collection yields, and returns the number of slots used as a NumberValue2. Skipped items
	/// take no slot unless keepPositions is set, in which case they leave their pre-set value in
	/// place. With the Third flag, blanks are written as 0.
	/// </summary>
	public static IRangeFormatter ReadVector(IRowCollection rows, double[] values, FormulaEvaluationCell context, MarkerKind flags, int errorCode, bool keepPositions)
	{
		int count = 0;
		bool fillBlanks = HasThirdFlag(flags);
		while (rows.MoveNext())
		{
			IRangeFormatter value = rows.Current().Calculate(context);
			if (value == null)
			{
				if (fillBlanks)
				{
					values[count++] = 0d;
					continue;
				}
				if (errorCode > 0)
				{
					return FromErrorCode(errorCode);
				}
				if (keepPositions)
				{
					count++;
				}
				continue;
			}
			if (value.DataType() == SlotKind.Error)
			{
				// An error item is returned unless errorCode is negative, in which case it is
				// skipped like a blank.
				if (errorCode >= 0)
				{
					return value;
				}
				if (keepPositions)
				{
					count++;
				}
				continue;
			}
			NumberValue2 number = value.ToNumber(context, flags);
			if (number == null)
			{
				if (errorCode > 0)
				{
					return FromErrorCode(errorCode);
				}
				if (keepPositions)
				{
					count++;
				}
				continue;
			}
			values[count++] = number.Value47;
		}
		// A short read is accepted when errorCode is not positive; with keepPositions the full
		// length is reported. A positive errorCode fails unless the Third flag allows padding the
		// rest with zeros.
		if (count < values.Length)
		{
			if (errorCode <= 0)
			{
				if (keepPositions)
				{
					count = values.Length;
				}
			}
			else
			{
				if (!fillBlanks)
				{
					return FromErrorCode(errorCode);
				}
				while (count < values.Length)
				{
					values[count] = 0d;
					count++;
				}
			}
		}
		return new NumberValue2(count);
	}

	/// <summary>
	/// Fills a matrix from a collection that reports each item's row through Start and its column
	/// through End, so positions the collection skips are seen as gaps. Row and column track the
	/// next expected cell. Every row is assumed to be as wide as matrix[0].
	/// </summary>
	public static ErrorToken ReadMatrix(IRowCollection rows, double[][] matrix, FormulaEvaluationCell context, MarkerKind flags, int errorCode)
	{
		int row = 0;
		int column = 0;
		bool fillBlanks = HasThirdFlag(flags);
		while (rows.MoveNext())
		{
			int currentRow = rows.Start();
			int currentColumn = rows.End();
			// Under a positive errorCode a gap is an error, unless the Third flag is set, in which
			// case the gap is zero-filled. For example, in a 2x3 matrix, if the next expected cell
			// is (0,1) and the next item is at (1,2), cells (0,1), (0,2), (1,0) and (1,1) are set
			// to 0.
			if (errorCode > 0)
			{
				if (currentRow != row)
				{
					if (!fillBlanks)
					{
						return FromErrorCode(errorCode);
					}
					double[] values = matrix[row];
					for (; column < values.Length; column++)
					{
						values[column] = 0d;
					}
					row++;
					while (row < currentRow)
					{
						values = matrix[row];
						for (column = 0; column < values.Length; column++)
						{
							values[column] = 0d;
						}
						row++;
					}
					column = 0;
					if (currentColumn > 0)
					{
						values = matrix[currentRow];
						for (; column < currentColumn; column++)
						{
							values[column] = 0d;
						}
					}
				}
				else if (currentColumn > column)
				{
					if (!fillBlanks)
					{
						return FromErrorCode(errorCode);
					}
					double[] values = matrix[currentRow];
					for (; column < currentColumn; column++)
					{
						values[column] = 0d;
					}
				}
			}
			IRangeFormatter value = rows.Current().Calculate(context);
			if (value == null)
			{
				if (fillBlanks)
				{
					matrix[currentRow][currentColumn] = 0d;
					continue;
				}
				if (errorCode > 0)
				{
					return FromErrorCode(errorCode);
				}
				continue;
			}
			if (value.DataType() == SlotKind.Error)
			{
				if (errorCode < 0)
				{
					continue;
				}
				return (ErrorToken)value;
			}
			NumberValue2 number = value.ToNumber(context, flags);
			if (number == null)
			{
				if (errorCode > 0)
				{
					return FromErrorCode(errorCode);
				}
			}
			else
			{
				matrix[currentRow][currentColumn] = number.Value47;
			}
			// After a cell is read, the expected position moves just past it and wraps to the next
			// row at the end of a row.
			column = currentColumn + 1;
			if (column == matrix[0].Length)
			{
				row++;
				column = 0;
			}
		}
		// Rows not reached by the end of the collection are checked only under a positive
		// errorCode: they are zero-filled with the Third flag, and otherwise cause the error.
		if (errorCode <= 0 || row >= matrix.Length)
		{
			return null;
		}
		if (!fillBlanks)
		{
			return FromErrorCode(errorCode);
		}
		double[] rest = matrix[row];
		for (; column < rest.Length; column++)
		{
			rest[column] = 0d;
		}
		for (row++; row < matrix.Length; row++)
		{
			rest = matrix[row];
			for (column = 0; column < rest.Length; column++)
			{
				rest[column] = 0d;
			}
		}
		return null;
	}

	/// <summary>
	/// Same walk as ReadMatrix, but it stores NumberValue2 objects and uses the shared
	/// NumberValue2.Zero for filled cells.
	/// </summary>
	public static ErrorToken ReadObjectMatrix(IRowCollection rows, IRangeFormatter[][] matrix, FormulaEvaluationCell context, MarkerKind flags, int errorCode)
	{
		int row = 0;
		int column = 0;
		bool fillBlanks = HasThirdFlag(flags);
		while (rows.MoveNext())
		{
			int currentRow = rows.Start();
			int currentColumn = rows.End();
			if (errorCode > 0)
			{
				if (currentRow != row)
				{
					if (!fillBlanks)
					{
						return FromErrorCode(errorCode);
					}
					IRangeFormatter[] values = matrix[row];
					for (; column < values.Length; column++)
					{
						values[column] = NumberValue2.Zero;
					}
					row++;
					while (row < currentRow)
					{
						values = matrix[row];
						for (column = 0; column < values.Length; column++)
						{
							values[column] = NumberValue2.Zero;
						}
						row++;
					}
					column = 0;
					if (currentColumn > 0)
					{
						values = matrix[currentRow];
						for (; column < currentColumn; column++)
						{
							values[column] = NumberValue2.Zero;
						}
					}
				}
				else if (currentColumn > column)
				{
					if (!fillBlanks)
					{
						return FromErrorCode(errorCode);
					}
					IRangeFormatter[] values = matrix[currentRow];
					for (; column < currentColumn; column++)
					{
						values[column] = NumberValue2.Zero;
					}
				}
			}
			IRangeFormatter value = rows.Current().Calculate(context);
			if (value == null)
			{
				if (fillBlanks)
				{
					matrix[currentRow][currentColumn] = NumberValue2.Zero;
					continue;
				}
				if (errorCode > 0)
				{
					return FromErrorCode(errorCode);
				}
				continue;
			}
			if (value.DataType() == SlotKind.Error)
			{
				if (errorCode < 0)
				{
					continue;
				}
				return (ErrorToken)value;
			}
			NumberValue2 number = value.ToNumber(context, flags);
			if (number == null)
			{
				if (errorCode > 0)
				{
					return FromErrorCode(errorCode);
				}
			}
			else
			{
				matrix[currentRow][currentColumn] = number;
			}
			column = currentColumn + 1;
			if (column == matrix[0].Length)
			{
				row++;
				column = 0;
			}
		}
		if (errorCode <= 0 || row >= matrix.Length)
		{
			return null;
		}
		if (!fillBlanks)
		{
			return FromErrorCode(errorCode);
		}
		IRangeFormatter[] rest = matrix[row];
		for (; column < rest.Length; column++)
		{
			rest[column] = NumberValue2.Zero;
		}
		for (row++; row < matrix.Length; row++)
		{
			rest = matrix[row];
			for (column = 0; column < rest.Length; column++)
			{
				rest[column] = NumberValue2.Zero;
			}
		}
		return null;
	}

	/// <summary>
	/// Evaluates the value and returns it only when it is a number; null, any other type, and even
	/// an error value all become ValueError.
	/// </summary>
	public static IRangeFormatter Dereference(IRangeFormatter value, FormulaEvaluationCell context)
	{
		if (value == null)
		{
			return ErrorToken.ValueError;
		}
		value = value.Calculate(context);
		if (value == null)
		{
			return ErrorToken.ValueError;
		}
		if (value.DataType() != SlotKind.Number)
		{
			return ErrorToken.ValueError;
		}
		return value;
	}

	/// <summary>
	/// Like ResolveNested, but an unresolved result becomes NAError instead of null.
	/// </summary>
	public static IRangeFormatter ResolveOrEmpty(IRangeFormatter value, FormulaEvaluationCell context)
	{
		value = ResolveNested(value, context);
		if (value != null)
		{
			return value;
		}
		return ErrorToken.NAError;
	}

	/// <summary>
	/// Follows names, references and areas to what they bind to, when the reference kind is 0. A
	/// binding that returns the same object stops the chain with null, so a self-binding cannot
	/// recurse forever. Errors and arrays come back as they are, and any other type gives null.
	/// Because nested steps go through ResolveOrEmpty, a chain that ends on a plain value yields
	/// NAError.
	/// </summary>
	public static IRangeFormatter ResolveNested(IRangeFormatter value, FormulaEvaluationCell context)
	{
		if (value == null)
		{
			return null;
		}
		SlotKind kind = value.DataType();
		if (kind == SlotKind.Error)
		{
			return value;
		}
		switch (kind)
		{
			case SlotKind.Name:
			case SlotKind.Reference:
			case SlotKind.Area:
				if ((int)value.GetReferenceKind(context) != 0)
				{
					return null;
				}
				IRangeFormatter target = value.Bind(context);
				if ((object)target == (object)value)
				{
					return null;
				}
				return ResolveOrEmpty(target, context);
			case SlotKind.Array:
				return value;
		}
		return null;
	}

	/// <summary>
	/// Wraps each double of a jagged array in a new NumberValue2, keeping the shape; zeros also get
	/// new instances.
	/// </summary>
	public static IRangeFormatter[][] ConvertMatrix(double[][] values)
	{
		IRangeFormatter[][] result = new IRangeFormatter[values.Length][];
		for (int i = 0; i < values.Length; i++)
		{
			double[] row = values[i];
			IRangeFormatter[] items = new IRangeFormatter[row.Length];
			result[i] = items;
			for (int j = 0; j < row.Length; j++)
			{
				items[j] = new NumberValue2(row[j]);
			}
		}
		return result;
	}

	/// <summary>
	/// A null array and an empty array count as equal. Items are matched pairwise with Intersect,
	/// and a null item matches only a null item.
	/// </summary>
	public static bool SequenceEquals(IRangeFormatter[] first, IRangeFormatter[] second)
	{
		if (first == null || first.Length < 1)
		{
			if (second == null)
			{
				return true;
			}
			return second.Length <= 0;
		}
		if (second == null || second.Length < 1)
		{
			return false;
		}
		if (first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] == null)
			{
				if (second[i] != null)
				{
					return false;
				}
			}
			else if (!first[i].Intersect(second[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// NaN and either infinity become NumError, so they never reach a formula result as numbers.
	/// </summary>
	public static IRangeFormatter WrapNumber(double value)
	{
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			return ErrorToken.NumError;
		}
		return new NumberValue2(value);
	}

	/// <summary>
	/// Flattens the tree under a ReferenceToken into a left-to-right list; for example, a token
	/// over A and another token over B and C gives [A, B, C].
	/// </summary>
	public static IRangeFormatter[] CollectChildren(ReferenceToken token)
	{
		ArrayList items = new ArrayList();
		CollectInto(items, token.LeftChild());
		CollectInto(items, token.RightChild());
		IRangeFormatter[] result = new IRangeFormatter[items.Count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = (IRangeFormatter)items[i];
		}
		return result;
	}

	public static void CollectInto(ArrayList items, IRangeFormatter value)
	{
		// Only nodes with token code 16 are opened up; any other node, including null, is added as
		// a leaf entry.
		if (value != null && value.TokenCode() == 16)
		{
			ReferenceToken token = (ReferenceToken)value;
			CollectInto(items, token.LeftChild());
			CollectInto(items, token.RightChild());
			return;
		}
		items.Add(value);
	}

	/// <summary>
	/// Returns true only for reference, area and array data types.
	/// </summary>
	public static bool IsErrorValue(IRangeFormatter value)
	{
		switch (value.DataType())
		{
			case SlotKind.Reference:
			case SlotKind.Area:
			case SlotKind.Array:
				return true;
		}
		return false;
	}

	internal static ErrorToken FromErrorKind(ErrorValue2 kind)
	{
		return new ErrorToken(kind);
	}

	internal static ErrorToken FromErrorCode(int code)
	{
		// The int is narrowed to a byte in the default unchecked context, so only its low eight
		// bits reach CodeConverter; for example, 263 arrives as 7.
		return new ErrorToken(CodeConverter.ByteToToken((byte)code));
	}

	/// <summary>
	/// Maps an error keyword to its shared ErrorToken. Empty text, text not starting with '#' and
	/// unknown text all give NoError. The lookup is an exact, case-sensitive dictionary match.
	/// </summary>
	internal static ErrorToken FromKeyword(string keyword)
	{
		if (keyword.Length == 0)
		{
			return ErrorToken.NoError;
		}
		if (keyword[0] != '#')
		{
			return ErrorToken.NoError;
		}
		// The seven keyword entries are built once, on first use, and kept in the shared
		// LookupTables.LookupTable102 for later calls.
		if (LookupTables.LookupTable102 == null)
		{
			Dictionary<string, int> names = new Dictionary<string, int>(7);
			names.Add(RecordTableEnumerator.Decode("", 18), 0);
			names.Add(RecordTableEnumerator.Decode("", 18), 1);
			names.Add(RecordTableEnumerator.Decode("", 18), 2);
			names.Add(RecordTableEnumerator.Decode("", 18), 3);
			names.Add(RecordTableEnumerator.Decode("", 18), 4);
			names.Add(RecordTableEnumerator.Decode("", 18), 5);
			names.Add(RecordTableEnumerator.Decode("", 18), 6);
			LookupTables.LookupTable102 = names;
		}
		int index;
		if (!LookupTables.LookupTable102.TryGetValue(keyword, out index))
		{
			return ErrorToken.NoError;
		}
		switch (index)
		{
			case 0:
				return ErrorToken.NullError;
			case 1:
				return ErrorToken.RefError;
			case 2:
				return ErrorToken.DivByZeroError;
			case 3:
				return ErrorToken.NameError;
			case 4:
				return ErrorToken.NumError;
			case 5:
				return ErrorToken.NAError;
			case 6:
				return ErrorToken.ValueError;
		}
		return ErrorToken.NoError;
	}

	protected FormulaHelpers()
	{
	}
}
