/*
 * Evaluates several spreadsheet functions on parsed formula nodes: number-pair and number-triple
 * helpers, rounding, PROPER, REPT and OR. Each method reads its argument list from node.pdj(),
 * checks the argument count and evaluates child nodes through Evaluate with the same cell context.
 * It returns early when an argument is an error or other non-usable value. The numeric helpers
 * convert each argument through CellValueHelpers.FormatCellText with the workbook's xga() setting
 * and pass the resulting doubles to ValueComparer2. A wrong argument count throws RecordException
 * with InvalidArgument, and the message includes the workbook and the cell address.
 */
using System;
using System.Text;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// 对两个数值参数求值。
	/// </summary>
	/// <param name="node">语法树节点。</param>
	/// <param name="context">计算引擎上下文。</param>
	private object EvaluateNumberPair1(FormulaNode2 node, Cell3 context)
	{
		// Exactly two arguments are required; a null list or any other count falls through to the
		// throw at the end.
		if (node.pdj() != null && node.pdj().Count == 2)
		{
			object obj = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], context), Context2.BookModel().xga());
			// Any converted value that is not a double, such as an error value, is returned
			// unchanged as the result, and the second argument is then never evaluated.
			if (!(obj is double d2))
			{
				return obj;
			}
			object obj2 = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], context), Context2.BookModel().xga());
			if (!(obj2 is double d3))
			{
				return obj2;
			}
			return ValueComparer2.pdr(d2, d3);
		}
		// The message joins the workbook value from aead().jsx() with the address of the cell
		// being calculated, so the failing formula can be located.
		throw new RecordException(ErrorCode.InvalidArgument, "Error_CannotCalculateParameterInformationIsInvalid" + context.Workbook2().aead().jsx() + "Error_CannotCalculateParameterInformationIsInvalid" + context.Address());
	}

	/// <summary>
	/// 对两个数值参数求值。
	/// </summary>
	/// <param name="node">语法树节点。</param>
	/// <param name="context">计算引擎上下文。</param>
	private object EvaluateNumberPair2(FormulaNode2 node, Cell3 context)
	{
		if (node.pdj() != null && node.pdj().Count == 2)
		{
			object obj = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], context), Context2.BookModel().xga());
			if (!(obj is double d3))
			{
				return obj;
			}
			object obj2 = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], context), Context2.BookModel().xga());
			if (!(obj2 is double d4))
			{
				return obj2;
			}
			// The flow is the same as in EvaluateNumberPair1; only the ValueComparer2 call
			// differs.
			return ValueComparer2.pdq(d3, d4);
		}
		throw new RecordException(ErrorCode.InvalidArgument, "Error_CannotCalculateParameterInformationIsInvalid" + context.Workbook2().aead().jsx() + "Error_CannotCalculateParameterInformationIsInvalid" + context.Address());
	}

	/// <summary>
	/// 对两个数值参数求值。
	/// </summary>
	/// <param name="node">语法树节点。</param>
	/// <param name="context">计算引擎上下文。</param>
	private object EvaluateNumberPair3(FormulaNode2 node, Cell3 context)
	{
		if (node.pdj() != null && node.pdj().Count == 2)
		{
			object obj = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], context), Context2.BookModel().xga());
			if (!(obj is double d3))
			{
				return obj;
			}
			object obj2 = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], context), Context2.BookModel().xga());
			if (!(obj2 is double d4))
			{
				return obj2;
			}
			return ValueComparer2.pdp(d3, d4);
		}
		throw new RecordException(ErrorCode.InvalidArgument, "Error_CannotCalculateParameterInformationIsInvalid" + context.Workbook2().aead().jsx() + "Error_CannotCalculateParameterInformationIsInvalid" + context.Address());
	}

	/// <summary>
	/// 对三个数值参数求值。
	/// </summary>
	/// <param name="node">语法树节点。</param>
	/// <param name="context">计算引擎上下文。</param>
	private object EvaluateNumberTriple2(FormulaNode2 node, Cell3 context)
	{
		// Three arguments are evaluated left to right, stopping at the first one that does not
		// convert to a double.
		if (node.pdj() != null && node.pdj().Count == 3)
		{
			object obj = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], context), Context2.BookModel().xga());
			if (!(obj is double d3))
			{
				return obj;
			}
			object obj2 = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], context), Context2.BookModel().xga());
			if (!(obj2 is double d4))
			{
				return obj2;
			}
			object obj3 = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], context), Context2.BookModel().xga());
			if (!(obj3 is double d5))
			{
				return obj3;
			}
			return ValueComparer2.pdq(d3, d4, d5);
		}
		throw new RecordException(ErrorCode.InvalidArgument, "Error_CannotCalculateParameterInformationIsInvalid" + context.Workbook2().aead().jsx() + "Error_CannotCalculateParameterInformationIsInvalid" + context.Address());
	}

	/// <summary>
	/// 对三个数值参数求值。
	/// </summary>
	/// <param name="node">语法树节点。</param>
	/// <param name="context">计算引擎上下文。</param>
	private object EvaluateNumberTriple3(FormulaNode2 node, Cell3 context)
	{
		if (node.pdj() != null && node.pdj().Count == 3)
		{
			object obj = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], context), Context2.BookModel().xga());
			if (!(obj is double d3))
			{
				return obj;
			}
			object obj2 = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], context), Context2.BookModel().xga());
			if (!(obj2 is double d4))
			{
				return obj2;
			}
			object obj3 = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], context), Context2.BookModel().xga());
			if (!(obj3 is double d5))
			{
				return obj3;
			}
			return ValueComparer2.pdp(d3, d4, d5);
		}
		throw new RecordException(ErrorCode.InvalidArgument, "Error_CannotCalculateParameterInformationIsInvalid" + context.Workbook2().aead().jsx() + "Error_CannotCalculateParameterInformationIsInvalid" + context.Address());
	}

	/// <summary>
	/// 按指定方式进行舍入运算。
	/// </summary>
	/// <param name="node">语法树节点。</param>
	/// <param name="context">计算引擎上下文。</param>
	/// <param name="mode">舍入方式（-1、0 或 1）。</param>
	private object EvaluateRound(FormulaNode2 node, Cell3 context, int mode)
	{
		if (node.pdj() != null && node.pdj().Count == 2)
		{
			// Both arguments are evaluated before any type check and without FormatCellText, so
			// the rounding helpers receive raw values.
			object obj = Evaluate((FormulaNode2)node.pdj()[0], context);
			object obj2 = Evaluate((FormulaNode2)node.pdj()[1], context);
			// When the first argument evaluates to a jagged array, JaggedArrayZalnenor handles the
			// whole array and is passed the mode itself, so the switch below is skipped.
			if (obj is object[][] array1)
			{
				return JaggedArrayZalnenor.ApplyOperationByMode(array1, obj2, Context2, mode);
			}
			// Mode -1 maps to RoundSignificant, 0 to RoundToDigits and 1 to RoundWithContext; any
			// other mode returns null instead of throwing.
			switch (mode)
			{
				case -1:
					return NumericZalnenor.RoundSignificant(obj, obj2, Context2);
				case 0:
					return NumericZalnenor.RoundToDigits(obj, obj2, Context2);
				case 1:
					return NumericZalnenor.RoundWithContext(obj, obj2, Context2);
				default:
					return null;
			}
		}
		throw new RecordException(ErrorCode.InvalidArgument, "Error_CannotCalculateParameterInformationIsInvalid" + context.Workbook2().aead().jsx() + "Error_CannotCalculateParameterInformationIsInvalid" + context.Address());
	}

	/// <summary>
	/// PROPER：每个单词首字母大写，其余字母小写。
	/// </summary>
	/// <param name="node">语法树节点。</param>
	/// <param name="context">计算引擎上下文。</param>
	private object EvaluateProper(FormulaNode2 node, Cell3 context)
	{
		if (node.pdj() != null && node.pdj().Count == 1)
		{
			object triple = Evaluate((FormulaNode2)node.pdj()[0], context);
			// An array result is reduced to a single value by ToStringFromArray; an error value
			// from that step is returned unchanged.
			triple = CellValueHelpers.ToStringFromArray(triple);
			if (triple is ErrorValue2)
			{
				return triple;
			}
			string text = (string)triple;
			StringBuilder sb = new StringBuilder();
			// The flag is true while inside a word, and only ASCII letters set it. For example,
			// "hELLO wORLD" becomes "Hello World", "o'neil" becomes "O'Neil" and "2nd" becomes
			// "2Nd".
			bool flag = false;
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (c >= 'A' && c <= 'Z')
				{
					if (flag)
					{
						// Adding 32 maps A–Z to a–z, and subtracting 32 maps a–z to A–Z. Non-ASCII
						// letters are copied unchanged and end the current word.
						sb.Append((char)(c + 32));
					}
					else
					{
						sb.Append(c);
						flag = true;
					}
				}
				else if (c >= 'a' && c <= 'z')
				{
					if (flag)
					{
						sb.Append(c);
					}
					else
					{
						sb.Append((char)(c - 32));
						flag = true;
					}
				}
				else
				{
					sb.Append(c);
					flag = false;
				}
				i++;
			}
			return sb.ToString();
		}
		throw new RecordException(ErrorCode.InvalidArgument, "Error_CannotCalculateParameterInformationIsInvalid" + context.Workbook2().aead().jsx() + "Error_CannotCalculateParameterInformationIsInvalid" + context.Address());
	}

	/// <summary>
	/// REPT：将文本重复指定次数。
	/// </summary>
	/// <param name="node">语法树节点。</param>
	/// <param name="context">计算引擎上下文。</param>
	private object EvaluateRepeat(FormulaNode2 node, Cell3 context)
	{
		if (node.pdj() != null && node.pdj().Count == 2)
		{
			object triple = Evaluate((FormulaNode2)node.pdj()[0], context);
			triple = CellValueHelpers.ToStringFromArray(triple);
			if (triple is ErrorValue2)
			{
				return triple;
			}
			object triple2 = Evaluate((FormulaNode2)node.pdj()[1], context);
			// If either argument is null, the result is null. For the text, this check comes after
			// the array reduction; the count is checked before any conversion.
			if (triple == null || triple2 == null)
			{
				return null;
			}
			triple2 = CellValueHelpers.FormatCellText(triple2, Context2.BookModel().xga());
			if (triple2 is ErrorValue2)
			{
				return triple2;
			}
			// The cast truncates toward zero, so 2.9 repeats the text twice and -0.5 becomes 0.
			int num2 = (int)ValueConverter2.ToDouble(triple2);
			// Zero is tested before negatives, so any count strictly between -1 and 1 gives empty
			// text rather than an error.
			if (num2 == 0)
			{
				return "";
			}
			if (num2 < 0)
			{
				return ErrorValue2.Value;
			}
			// The product is computed as a long so a large count cannot overflow int. For example,
			// "ab" repeated 16383 times gives 32766 characters, which is allowed, but 16384 times
			// gives 32768 and returns the error value.
			if ((long)((string)triple).Length * num2 <= 32767)
			{
				StringBuilder stringBuilder = new StringBuilder();
				int i = 0;
				while (i < num2)
				{
					stringBuilder.Append((string)triple);
					i++;
				}
				return stringBuilder.ToString();
			}
			return ErrorValue2.Value;
		}
		throw new RecordException(ErrorCode.InvalidArgument, "Error_CannotCalculateParameterInformationIsInvalid" + context.Workbook2().aead().jsx() + "Error_CannotCalculateParameterInformationIsInvalid" + context.Address());
	}

	/// <summary>
	/// OR：任一逻辑值为真时返回真。
	/// </summary>
	/// <param name="node">语法树节点。</param>
	/// <param name="context">计算引擎上下文。</param>
	private object EvaluateOr(FormulaNode2 node, Cell3 context)
	{
		// OR accepts from 1 to 30 arguments.
		if (node.pdj() == null || node.pdj().Count == 0 || node.pdj().Count > 30)
		{
			throw new RecordException(ErrorCode.InvalidArgument, "Error_CannotCalculateParameterInformationIsInvalid" + context.Workbook2().aead().jsx() + "Error_CannotCalculateParameterInformationIsInvalid" + context.Address());
		}
		// The flag stays true until a boolean or number is seen. Null arguments and non-boolean
		// array elements leave it unchanged, so OR over only such arguments returns the error
		// value.
		bool flag = true;
		for (int i = 0; i < node.pdj().Count; i++)
		{
			object array2 = Evaluate((FormulaNode2)node.pdj()[i], context);
			if (array2 == null)
			{
				continue;
			}
			// The first error value seen is returned at once. A true argument earlier in the list
			// would already have returned true.
			if (array2 is ErrorValue2)
			{
				return array2;
			}
			TypeCode typeCode = Type.GetTypeCode(array2.GetType());
			if (typeCode == TypeCode.Boolean)
			{
				if ((bool)array2)
				{
					return true;
				}
				flag = false;
				continue;
			}
			if (typeCode == TypeCode.Double)
			{
				// Double.Epsilon is the smallest positive double, so any nonzero number counts as
				// true; only zero, positive or negative, counts as false.
				if (Math.Abs((double)array2) >= double.Epsilon)
				{
					return true;
				}
				flag = false;
				continue;
			}
			// A text argument passed directly returns the error value at once, even if later
			// arguments are true.
			if (typeCode == TypeCode.String)
			{
				return ErrorValue2.Value;
			}
			// Arrays are scanned to one level of nesting. Only boolean elements count, so numbers
			// and text inside arrays are ignored. For example, {1,"x"} alone leaves the flag true
			// and yields the error value.
			if (array2 is Array)
			{
				Array array = (Array)array2;
				int j = 0;
				while (j < array.Length)
				{
					object value = array.GetValue(j);
					if (value is Array)
					{
						Array array3 = (Array)value;
						int k = 0;
						while (k < array3.Length)
						{
							object value2 = array3.GetValue(k);
							if (value2 is bool)
							{
								if ((bool)value2)
								{
									return true;
								}
								flag = false;
							}
							k++;
						}
					}
					else if (value is bool)
					{
						if ((bool)value)
						{
							return true;
						}
						flag = false;
					}
					j++;
				}
			}
		}
		// If no boolean or number was found in any argument, the result is the error value;
		// otherwise every value seen was false.
		if (flag)
		{
			return ErrorValue2.Value;
		}
		return false;
	}
}
