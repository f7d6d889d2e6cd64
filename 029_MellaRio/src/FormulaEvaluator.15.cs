/*
 * Evaluates spreadsheet text, lookup and conditional functions from the argument list a
 * FormulaNode2 returns through pdj(), relative to the cell being computed. Most methods throw
 * RecordException when the argument count is wrong, evaluate each argument through Evaluate,
 * return any ErrorValue2 unchanged and turn missing or unusable operands into ErrorValue2 results.
 * Where a bool parameter is set, the work goes to a TextFunctions.ajrr overload instead of the
 * inline string logic. Positions are held zero-based inside the methods and reported one-based.
 */
using System;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Argument 0 is the text to find and argument 1 the text searched; an optional argument 2
	/// gives the start offset. A match is returned as a one-based double, for example finding "b"
	/// in "abc" gives IndexOf 1 and so 2.0.
	/// </summary>
	private object EvaluateFind(FormulaNode2 A_0, Cell3 A_1, bool A_2)
	{
		if (A_0.pdj() == null || A_0.pdj().Count < 2)
		{
			throw new RecordException(ErrorCode.ALL, A_1.Workbook2().aead().jsx() + " \u0456s not v\u0430l\u0456d t\u043ex t " + A_1.Address());
		}
		object obj = Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		// A null or empty search string returns 1 before the second argument is evaluated.
		if (obj == null)
		{
			return 1;
		}
		if (obj is ErrorValue2)
		{
			return obj;
		}
		string text = obj.ToString();
		if (text == "")
		{
			return 1;
		}
		obj = Evaluate((FormulaNode2)A_0.pdj()[1], A_1);
		if (obj == null)
		{
			return ErrorValue2.Value;
		}
		// A 1x1 array is reduced to its single value; an array with more than one row, or a first
		// row with more than one cell, gives #VALUE.
		if (obj is Array)
		{
			Array array = (Array)obj;
			if (array.Length > 1)
			{
				return ErrorValue2.Value;
			}
			array = (Array)array.GetValue(0);
			if (array.Length > 1)
			{
				return ErrorValue2.Value;
			}
			obj = array.GetValue(0);
			if (obj == null)
			{
				return ErrorValue2.Value;
			}
		}
		if (obj is ErrorValue2)
		{
			return obj;
		}
		string text2 = obj.ToString();
		if (text2 == "")
		{
			return ErrorValue2.Value;
		}
		if (A_0.pdj().Count == 2)
		{
			if (A_2)
			{
				return CellValueHelpers.FormatCellText(TextFunctions.ajrr(text, text2), false);
			}
			// string.IndexOf(string) compares case-sensitively using the current culture.
			int num = text2.IndexOf(text);
			if (num == -1)
			{
				return ErrorValue2.Value;
			}
			return (double)(num + 1);
		}
		obj = Evaluate((FormulaNode2)A_0.pdj()[2], A_1);
		if (obj == null)
		{
			return ErrorValue2.Value;
		}
		// The start offset is converted by GetNumericCode, and a negative result means it cannot
		// be used; ajrr receives it as num3 + 1.
		int num3 = CellValueHelpers.GetNumericCode(Context, obj, true);
		if (num3 < 0)
		{
			return ErrorValue2.Value;
		}
		if (A_2)
		{
			return TextFunctions.ajrr(text, text2, num3 + 1);
		}
		// An offset at or past the end returns #VALUE before IndexOf, which would throw for an
		// offset beyond the length.
		if (num3 >= text2.Length)
		{
			return ErrorValue2.Value;
		}
		int num4 = text2.IndexOf(text, num3);
		if (num4 == -1)
		{
			return ErrorValue2.Value;
		}
		return (double)(num4 + 1);
	}

	/// <summary>
	/// Both operands are upper-cased. When argument 0 evaluates to a jagged array, the array
	/// overload of ajrr receives it; otherwise its upper-cased string goes to the scalar overload.
	/// </summary>
	private object EvaluateLookup(FormulaNode2 A_0, Cell3 A_1, bool A_2)
	{
		if (A_0.pdj() == null || A_0.pdj().Count < 2)
		{
			throw new RecordException(ErrorCode.ALL, A_1.Workbook2().aead().jsx() + " \u0456s not v\u0430l\u0456d t\u043ex t " + A_1.Address());
		}
		object obj = Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		if (obj == null)
		{
			return 1;
		}
		if (obj is ErrorValue2)
		{
			return obj;
		}
		string text = obj.ToString().ToUpper();
		object obj2 = Evaluate((FormulaNode2)A_0.pdj()[1], A_1);
		if (obj2 == null)
		{
			return ErrorValue2.Value;
		}
		if (obj2 is ErrorValue2)
		{
			return obj2;
		}
		if (obj2 is Array)
		{
			Array array = (Array)obj2;
			if (array.Length > 1)
			{
				return ErrorValue2.Value;
			}
			array = (Array)array.GetValue(0);
			if (array.Length > 1)
			{
				return ErrorValue2.Value;
			}
			obj2 = array.GetValue(0);
			if (obj2 == null)
			{
				return ErrorValue2.Value;
			}
		}
		string text2 = obj2.ToString().ToUpper();
		if (text2 == "")
		{
			return ErrorValue2.Value;
		}
		// The optional third argument stays null when absent and goes to ajrr as it is.
		object obj3 = null;
		if (A_0.pdj().Count > 2)
		{
			obj3 = Evaluate((FormulaNode2)A_0.pdj()[2], A_1);
			if (obj3 == null)
			{
				return ErrorValue2.Value;
			}
		}
		if (obj is object[][])
		{
			return TextFunctions.ajrr((object[][])obj, text2, obj3, A_2, Context.BookModel());
		}
		return TextFunctions.ajrr(text, text2, obj3, A_2, Context.BookModel());
	}

	/// <summary>
	/// Takes exactly four arguments: text, zero-based start, count and replacement.
	/// </summary>
	private object EvaluateReplace(FormulaNode2 A_0, Cell3 A_1, bool A_2)
	{
		if (A_0.pdj() == null || A_0.pdj().Count != 4)
		{
			throw new RecordException(ErrorCode.ALL, A_1.Workbook2().aead().jsx() + " \u0456s not v\u0430l\u0456d t\u043ex t " + A_1.Address());
		}
		object obj = Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		obj = CellValueHelpers.ToStringFromArray(obj);
		if (obj is ErrorValue2)
		{
			return obj;
		}
		// Any value from ToStringFromArray other than an ErrorValue2 is cast to string here.
		string text = (string)obj;
		object obj2 = Evaluate((FormulaNode2)A_0.pdj()[1], A_1);
		if (obj2 == null)
		{
			return ErrorValue2.Value;
		}
		int num = CellValueHelpers.GetNumericCode(Context, obj2, true);
		if (num < 0)
		{
			return ErrorValue2.Value;
		}
		obj = Evaluate((FormulaNode2)A_0.pdj()[2], A_1);
		if (obj == null)
		{
			return ErrorValue2.Value;
		}
		// The start is converted with the flag true and the count with false, and a negative value
		// from either gives #VALUE.
		int num2 = CellValueHelpers.GetNumericCode(Context, obj, false);
		if (num2 < 0)
		{
			return ErrorValue2.Value;
		}
		obj = Evaluate((FormulaNode2)A_0.pdj()[3], A_1);
		obj = CellValueHelpers.ToStringFromArray(obj);
		if (obj is ErrorValue2)
		{
			return obj;
		}
		string newValue = (string)obj;
		if (A_2)
		{
			return TextFunctions.ajrr(text, num + 1, num2, newValue);
		}
		if (text == "")
		{
			return newValue;
		}
		// Example with "abcdef" and replacement "X": start 10 appends to give "abcdefX"; start 4
		// with count 5 overruns and gives "abcdX"; start 2 with count 3 gives "ab" + "X" + "f".
		if (num >= text.Length)
		{
			return text + newValue;
		}
		if (num + num2 > text.Length)
		{
			return text.Substring(0, num) + newValue;
		}
		return text.Substring(0, num) + newValue + text.Substring(num + num2);
	}

	/// <summary>
	/// Returns null when argument 0 evaluates to null. When a second argument exists and evaluates
	/// to non-null, its string becomes the result; otherwise the first argument's string does.
	/// </summary>
	private object EvaluateText(FormulaNode2 A_0, Cell3 A_1)
	{
		object obj = Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		if (obj == null)
		{
			return null;
		}
		obj = CellValueHelpers.ToStringFromArray(obj);
		if (obj is ErrorValue2)
		{
			return obj;
		}
		string result = (string)obj;
		if (A_0.pdj().Count > 1)
		{
			obj = Evaluate((FormulaNode2)A_0.pdj()[1], A_1);
			if (obj != null)
			{
				obj = CellValueHelpers.ToStringFromArray(obj);
				if (obj is ErrorValue2)
				{
					return obj;
				}
				result = (string)obj;
			}
		}
		return result;
	}

	/// <summary>
	/// With two arguments the work goes to ArrayFunctions.ihw. With three, argument 1 is scanned
	/// and argument 2 supplies the value returned from the matching position.
	/// </summary>
	private object EvaluateArrayFunction2(FormulaNode2 A_0, Cell3 A_1)
	{
		if (A_0.pdj() == null || A_0.pdj().Count < 2)
		{
			throw new RecordException(ErrorCode.ALL, A_1.Workbook2().aead().jsx() + " \u0456s not v\u0430l\u0456d t\u043ex t " + A_1.Address());
		}
		object obj = Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		object obj2 = Evaluate((FormulaNode2)A_0.pdj()[1], A_1);
		if (A_0.pdj().Count == 2)
		{
			return ArrayFunctions.ihw(obj, obj2, Context.BookModel().xga());
		}
		object b = Evaluate((FormulaNode2)A_0.pdj()[2], A_1);
		if (obj == null)
		{
			return ErrorValue2.NotAvailable;
		}
		if (obj is Array)
		{
			return ErrorValue2.Value;
		}
		if (b is CellRange5)
		{
			CellRange5 range = (CellRange5)b;
			// A CellRange5 whose ayfq differs in both the abnv/abnw pair and the abnx/abny pair
			// gives #N/A.
			if (range.ayfq.abnv != range.ayfq.abnw && range.ayfq.abnx != range.ayfq.abny)
			{
				return ErrorValue2.NotAvailable;
			}
		}
		if (!(obj2 is Array))
		{
			return ErrorValue2.NotAvailable;
		}
		Array array = (Array)obj2;
		// When the outer array does not have exactly one entry, each entry is treated as a row and
		// only its first cell is compared; otherwise the single row is scanned across its cells.
		if (array.Length != 1)
		{
			for (int num = array.Length - 1; num >= 0; num--)
			{
				Array array2 = (Array)array.GetValue(num);
				if (array2 == null)
				{
					continue;
				}
				object obj3 = array2.GetValue(0);
				if (obj3 == null || obj3 is ErrorValue2)
				{
					continue;
				}
				object obj4 = ValueComparer.argh(obj, obj3, Context.BookModel().xga(), true);
				if (obj4 is ErrorValue2)
				{
					return obj4;
				}
				// The scan runs from the last position back, so the highest index whose comparison
				// from argh is non-negative is selected; an ErrorValue2 from argh stops the scan.
				if ((double)obj4 >= 0.0)
				{
					return ResolveElement((object[][])b, num, 0);
				}
			}
			return ErrorValue2.NotAvailable;
		}
		Array array3 = (Array)array.GetValue(0);
		for (int num3 = array3.Length - 1; num3 >= 0; num3--)
		{
			object obj5 = array3.GetValue(num3);
			if (obj5 == null)
			{
				continue;
			}
			object obj6 = ValueComparer.argh(obj, obj5, Context.BookModel().xga(), true);
			if (obj6 is ErrorValue2)
			{
				return obj6;
			}
			if ((double)obj6 >= 0.0)
			{
				return ResolveElement((object[][])b, 0, num3);
			}
		}
		return ErrorValue2.NotAvailable;
	}

	private object EvaluateIfArray(FormulaNode2 A_0, Cell3 A_1)
	{
		if (A_0.pdj() == null || (A_0.pdj().Count != 2 && A_0.pdj().Count != 3))
		{
			throw new RecordException(ErrorCode.ALL, A_1.Workbook2().aead().jsx() + " \u0456s not v\u0430l\u0456d t\u043ex t " + A_1.Address());
		}
		object obj = Evaluate((FormulaNode2)A_0.pdj()[0], A_1);
		if (obj is ErrorValue2)
		{
			return obj;
		}
		// When pdf() holds for the second argument node, true cells get
		// SpreadsheetConstants.ZeroDouble rather than the branch value.
		bool flag = ((FormulaNode2)A_0.pdj()[1]).pdf();
		// A scalar condition evaluates only the chosen branch; with no third argument a false
		// condition yields false.
		if (!(obj is object[][]))
		{
			object obj5 = CellValueHelpers.ToBooleanValue(obj, Context.BookModel().xga());
			if (!(obj5 is bool))
			{
				return obj5;
			}
			if ((bool)obj5)
			{
				return Evaluate((FormulaNode2)A_0.pdj()[1], A_1);
			}
			if (A_0.pdj().Count != 2)
			{
				return Evaluate((FormulaNode2)A_0.pdj()[2], A_1);
			}
			return false;
		}
		object obj2 = Evaluate((FormulaNode2)A_0.pdj()[1], A_1);
		object a = null;
		if (A_0.pdj().Count == 3)
		{
			a = Evaluate((FormulaNode2)A_0.pdj()[2], A_1);
		}
		object[] array = new object[3] { obj, obj2, a };
		// CombineBlocks takes the condition and both branch values and returns three jagged arrays
		// indexed in step, so [i][j] refers to the same cell in each.
		object[] array2 = JaggedArrayZalnenor.CombineBlocks(array);
		object[][] array3 = (object[][])array2[0];
		object[][] array4 = (object[][])array2[1];
		object[][] array5 = (object[][])array2[2];
		object[][] array6 = new object[array3.Length][];
		for (int i = 0; i < array3.Length; i++)
		{
			if (array3[i] == null)
			{
				continue;
			}
			object[] array7 = array3[i];
			array6[i] = new object[array7.Length];
			for (int j = 0; j < array7.Length; j++)
			{
				object obj3 = CellValueHelpers.ToBooleanValue(array7[j], Context.BookModel().xga());
				// The first element that does not convert to bool is returned in place of the
				// whole result array.
				if (!(obj3 is bool))
				{
					return obj3;
				}
				if ((bool)obj3)
				{
					if (flag)
					{
						array6[i][j] = SpreadsheetConstants.ZeroDouble;
					}
					else if (array4 != null && array4[i] != null)
					{
						array6[i][j] = array4[i][j];
					}
				}
				else if (A_0.pdj().Count == 2)
				{
					array6[i][j] = false;
				}
				else if (array5 != null && array5[i] != null)
				{
					array6[i][j] = array5[i][j];
				}
			}
		}
		return array6;
	}

	/// <summary>
	/// With one argument uxu receives true. With two, a bool second argument is passed through, an
	/// integer-valued double gives false and a fractional one true (3.0 gives false, 2.5 gives
	/// true), and any other type gives #NUM.
	/// </summary>
	private object EvaluateTypedArgument(FormulaNode2 A_0, Cell3 A_1)
	{
		if (A_0.pdj().Count != 1)
		{
			if (A_0.pdj().Count != 2)
			{
				throw new RecordException(ErrorCode.ALL, A_1.Workbook2().aead().jsx() + " \u0456s not v\u0430l\u0456d t\u043ex t " + A_1.Address());
			}
			object obj = Evaluate((FormulaNode2)A_0.pdj()[1], A_1);
			TypeCode typeCode = Type.GetTypeCode(obj.GetType());
			if (typeCode == TypeCode.Boolean)
			{
				return uxu(A_0, A_1, (bool)obj);
			}
			if (typeCode != TypeCode.Double)
			{
				return ErrorValue2.Number;
			}
			double num = (double)obj;
			if (Math.Abs(num - (double)(int)num) < double.Epsilon)
			{
				return uxu(A_0, A_1, false);
			}
			return uxu(A_0, A_1, true);
		}
		return uxu(A_0, A_1, true);
	}
}
