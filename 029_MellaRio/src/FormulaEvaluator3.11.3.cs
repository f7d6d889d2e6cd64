/*
 * Evaluates the argument nodes of a formula node and turns them into values for a caller. Each
 * argument comes from ahxo, called with the child node and the shared EvaluationContext2, and most
 * problems come back as ErrorValue3 results rather than exceptions. One routine fills three
 * caller-owned lists in step, one formats a single value with a format argument, and two check and
 * flatten two-dimensional arrays (an array of row arrays) before handing them to
 * MatrixFunction.qgo or AggregateFunctions.awdu.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Adds exactly one entry per child to each of values, texts and conditions, so the three lists
	/// stay index-aligned. A node with no children list adds nothing.
	/// </summary>
	private void CollectCellValues(SpreadsheetNode node, EvaluationContext2 context, ArrayList values, ArrayList texts, UniqueItemList conditions)
	{
		if (node.Children() == null)
		{
			return;
		}
		for (int i = 0; i < node.Children().Count; i++)
		{
			SpreadsheetNode child = (SpreadsheetNode)node.Children()[i];
			object obj = this.ahxo(child, context);
			if (obj is ErrorValue3)
			{
				// An error result is stored as whatever aiuu returns for it, not as the
				// ErrorValue3 itself.
				obj = AddressEncoder.aiuu((ErrorValue3)obj);
			}
			else if (obj is Array)
			{
				// Arrays are walked two levels deep, rows and then cells, and error entries are
				// replaced in place with SetValue, so the stored array holds the aiuu results.
				Array array = (Array)obj;
				for (int j = 0; j < array.Length; j++)
				{
					object item = array.GetValue(j);
					// Null entries are skipped and stay null.
					if (item == null)
					{
						continue;
					}
					if (item is ErrorValue3)
					{
						array.SetValue(AddressEncoder.aiuu((ErrorValue3)item), j);
					}
					else if (item is Array)
					{
						Array row = (Array)item;
						for (int k = 0; k < row.Length; k++)
						{
							object cell = row.GetValue(k);
							if (cell is ErrorValue3)
							{
								row.SetValue(AddressEncoder.aiuu((ErrorValue3)cell), k);
							}
						}
					}
				}
			}
			values.Add(obj);
			StringBuilder stringBuilder = new StringBuilder();
			// The text entry is whatever lhu writes into the builder for this child at the
			// context's current row and column.
			this.Context2.ahgx().feb().lhu(stringBuilder, child, context.GetRow(), context.GetColumn(), false);
			texts.Add(stringBuilder.ToString());
			if (child.Payload() == null)
			{
				conditions.AddItem(null);
			}
			else
			{
				UniqueItemList itemList = new UniqueItemList();
				// acti is given the whole payload, from index 0 to Length-1. A condition is kept
				// only when it yields exactly one item; zero or several items, or a missing
				// payload, store null.
				ArrayUtil.acti(child.Payload(), 0, child.Payload().Length - 1, context.GetRow(), context.GetColumn(), this.Context2.ahgx(), context.GetCell(), itemList, false, null, context.GetCell().GetWorksheet().GetName());
				if (itemList.Count == 1)
				{
					conditions.AddItem(itemList.arkw(0));
				}
				else
				{
					conditions.AddItem(null);
				}
			}
		}
	}

	/// <summary>
	/// Needs exactly two children, a value and a format, or it throws. A null value is treated as
	/// 0.0, and an error value is returned before the format is evaluated.
	/// </summary>
	private object ConvertCellValue(SpreadsheetNode node, EvaluationContext2 context)
	{
		if (node.Children() == null || node.Children().Count != 2)
		{
			throw new FormulaException3(ErrorCode.InvalidName, "#NAME?" + context.GetCell().GetWorksheet().GetName() + "!" + context.GetCellName());
		}
		SpreadsheetNode valueNode = (SpreadsheetNode)node.Children()[0];
		object obj = this.ahxo(valueNode, context);
		if (obj == null)
		{
			obj = 0.0;
		}
		else if (obj is ErrorValue3)
		{
			return obj;
		}
		// Tracks whether obj will reach formatting as a double (true) or as a DateTime (false).
		bool isNumber = true;
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		// Booleans return one of two fixed strings, and the format argument is never read.
		case TypeCode.Boolean:
			if ((bool)obj)
			{
				return "true-text";
			}
			return "false-text";
		case TypeCode.Double:
			break;
		case TypeCode.DateTime:
			isNumber = false;
			break;
		case TypeCode.String:
		{
			// Text that adjy accepts is parsed as a double, and text that adjv accepts is parsed
			// as a DateTime. Text that fails to parse or is accepted by neither is returned
			// unchanged.
			string text = (string)obj;
			if (NameValidator.adjy(text))
			{
				try
				{
					obj = double.Parse(text);
				}
				catch
				{
					return obj;
				}
			}
			else if (NameValidator.adjv(text))
			{
				try
				{
					obj = DateTime.Parse(text);
					isNumber = false;
				}
				catch
				{
					return obj;
				}
			}
			else
			{
				return obj;
			}
			break;
		}
		default:
			return obj.ToString();
		}
		// A null format gives an empty string, and a boolean format gives ErrorValue3.Value. A
		// numeric format is used through its ToString text.
		SpreadsheetNode formatNode = (SpreadsheetNode)node.Children()[1];
		object obj2 = this.ahxo(formatNode, context);
		if (obj2 == null)
		{
			return "";
		}
		if (obj2 is ErrorValue3)
		{
			return obj2;
		}
		string format;
		TypeCode formatTypeCode = Type.GetTypeCode(obj2.GetType());
		if (formatTypeCode == TypeCode.Boolean)
		{
			return ErrorValue3.Value;
		}
		if (formatTypeCode == TypeCode.Double)
		{
			format = obj2.ToString();
		}
		else if (formatTypeCode == TypeCode.String)
		{
			format = (string)obj2;
		}
		else
		{
			return obj2.ToString();
		}
		// A number paired with a date-like format is first turned into a date. The two listed
		// formats instead return whole hours, truncated toward zero: 1.75 gives 42, and -0.5 gives
		// -12.
		if (Regex.IsMatch(format, FormatHelper.DateTokenPattern, RegexOptions.IgnoreCase) && isNumber)
		{
			if (format == "hour-format-a" || format == "hour-format-b")
			{
				return (double)(int)((double)obj * 24.0);
			}
			if ((double)obj < 0.0)
			{
				return ErrorValue3.Value;
			}
			// anfe turns the serial number into the value that is later cast to DateTime, using
			// the abzi setting.
			obj = DateConverter.anfe((double)obj, this.Context2.ahgo().abzi());
			isNumber = false;
		}
		if (isNumber)
		{
			double number = (double)obj;
			return FormatHelper.FormatNumberSections(format, number, this.Context2.ahgo().abzi(), false);
		}
		DateTime date = (DateTime)obj;
		// Only the first element returned by ParseFormatTokens is used as the format for the date
		// path.
		object[] tokens = FormatHelper.ParseFormatTokens(format, this.Context2.ahgo().acaq(), false);
		format = (string)tokens[0];
		return FormatHelper.FormatDateSections(format, date, this.Context2.ahgo().acaq(), this.Context2.ahgo().abzi());
	}

	/// <summary>
	/// The third argument overrides the 0.1 default only when it evaluates to a double; any other
	/// type keeps 0.1. It is evaluated before the first two are checked for null.
	/// </summary>
	private object BuildNumericMatrix(SpreadsheetNode node, EvaluationContext2 context)
	{
		object obj = this.ahxo((SpreadsheetNode)node.Children()[0], context);
		object obj2 = this.ahxo((SpreadsheetNode)node.Children()[1], context);
		double num = 0.1;
		if (node.Children().Count == 3)
		{
			object obj3 = this.ahxo((SpreadsheetNode)node.Children()[2], context);
			if (obj3 != null && Type.GetTypeCode(obj3.GetType()) == TypeCode.Double)
			{
				num = (double)obj3;
			}
		}
		// A null in either argument gives Null. A non-array first argument gives its own error, or
		// NotAvailable if the second is an array, or Null otherwise.
		if (obj == null || obj2 == null)
		{
			return ErrorValue3.Null;
		}
		if (!(obj is Array))
		{
			if (obj is ErrorValue3)
			{
				return obj;
			}
			if (obj2 is Array)
			{
				return ErrorValue3.NotAvailable;
			}
			return ErrorValue3.Null;
		}
		if (!(obj2 is Array))
		{
			if (obj2 is ErrorValue3)
			{
				return obj2;
			}
			return ErrorValue3.NotAvailable;
		}
		Array firstRows = (Array)obj;
		// The shape comes from the first array and the width of its first row. Cells are flattened
		// row-major at i*columnCount+j, so with 3 columns, row 1 column 2 lands at 5. Null cells
		// stay 0.0.
		int rowCount = firstRows.Length;
		Array firstRow = (Array)firstRows.GetValue(0);
		int columnCount = firstRow.Length;
		double[] firstValues = new double[rowCount * columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			firstRow = (Array)firstRows.GetValue(i);
			for (int j = 0; j < columnCount; j++)
			{
				object value = firstRow.GetValue(j);
				if (value == null)
				{
					continue;
				}
				switch (Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Double:
					firstValues[i * columnCount + j] = (double)value;
					break;
				case TypeCode.DateTime:
					firstValues[i * columnCount + j] = DateConverter.anfe((DateTime)value, this.Context2.ahgo().abzi());
					break;
				default:
					return ErrorValue3.Value;
				}
			}
		}
		Array secondRows = (Array)obj2;
		// The second array must match that row count and first-row width. It is checked only after
		// the first array converts, so a Value error in the first array is returned first.
		if (secondRows.Length != rowCount)
		{
			return ErrorValue3.NotAvailable;
		}
		Array secondRow = (Array)secondRows.GetValue(0);
		if (secondRow.Length != columnCount)
		{
			return ErrorValue3.NotAvailable;
		}
		double[] secondValues = new double[firstValues.Length];
		for (int k = 0; k < rowCount; k++)
		{
			secondRow = (Array)secondRows.GetValue(k);
			for (int l = 0; l < columnCount; l++)
			{
				object value2 = secondRow.GetValue(l);
				if (value2 == null)
				{
					continue;
				}
				switch (Type.GetTypeCode(value2.GetType()))
				{
				case TypeCode.Double:
					secondValues[k * columnCount + l] = (double)value2;
					break;
				case TypeCode.DateTime:
					secondValues[k * columnCount + l] = DateConverter.anfe((DateTime)value2, this.Context2.ahgo().abzi());
					break;
				default:
					return ErrorValue3.Value;
				}
			}
		}
		MatrixFunction matrixFunction = new MatrixFunction();
		return matrixFunction.qgo(firstValues, secondValues, num);
	}

	private object ApplyArrayFunction(SpreadsheetNode node, EvaluationContext2 context)
	{
		// The leading argument must convert to a double through lhl; any other result is returned
		// as is.
		object obj = ValueConverter.lhl(this.ahxo((SpreadsheetNode)node.Children()[0], context), this.Context2.ahgo().abzi());
		if (!(obj is double))
		{
			return obj;
		}
		double num = (double)obj;
		object obj2 = this.ahxo((SpreadsheetNode)node.Children()[1], context);
		object obj3 = this.ahxo((SpreadsheetNode)node.Children()[2], context);
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		if (!(obj2 is Array))
		{
			return ErrorValue3.NotAvailable;
		}
		Array array = (Array)obj2;
		// With a non-array third argument, the second must be a single row. Its one cell is paired
		// with that value, and a wider row adds nothing to the first list.
		if (!(obj3 is Array))
		{
			object single = ValueConverter.lhl(obj3, this.Context2.ahgo().abzi());
			if (!(single is double))
			{
				return single;
			}
			arrayList2.Add(single);
			if (array.Length != 1)
			{
				return ErrorValue3.NotAvailable;
			}
			Array firstRow = (Array)array.GetValue(0);
			if (firstRow.Length == 1)
			{
				object item = ValueConverter.lhl(firstRow.GetValue(0), this.Context2.ahgo().abzi());
				if (!(item is double))
				{
					return item;
				}
				arrayList.Add(item);
			}
			return AggregateFunctions.awdu(num, arrayList, arrayList2);
		}
		Array array2 = (Array)obj3;
		// Unequal row counts give NotAvailable, and unequal first-row widths give Value. Later
		// rows use the first array's width.
		if (array.Length != array2.Length)
		{
			return ErrorValue3.NotAvailable;
		}
		Array row = (Array)array.GetValue(0);
		Array row2 = (Array)array2.GetValue(0);
		if (row.Length != row2.Length)
		{
			return ErrorValue3.Value;
		}
		for (int i = 0; i < array.Length; i++)
		{
			row = (Array)array.GetValue(i);
			row2 = (Array)array2.GetValue(i);
			for (int j = 0; j < row.Length; j++)
			{
				// A null cell in either array gives Value. Entries are added pairwise, so both
				// lists keep the same positions.
				object value = row.GetValue(j);
				if (value == null)
				{
					return ErrorValue3.Value;
				}
				value = ValueConverter.lhl(value, this.Context2.ahgo().abzi());
				if (!(value is double))
				{
					return value;
				}
				arrayList.Add(value);
				object value2 = row2.GetValue(j);
				if (value2 == null)
				{
					return ErrorValue3.Value;
				}
				value2 = ValueConverter.lhl(value2, this.Context2.ahgo().abzi());
				if (!(value2 is double))
				{
					return value2;
				}
				// Second-array values are floored, so 2.7 becomes 2 and -1.2 becomes -2.
				arrayList2.Add(Math.Floor((double)value2));
			}
		}
		return AggregateFunctions.awdu(num, arrayList, arrayList2);
	}
}
