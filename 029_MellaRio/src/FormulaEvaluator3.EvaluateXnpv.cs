/*
 * Evaluates several spreadsheet-style functions from a parsed formula node. Each method runs its
 * node's children through EvaluateToken against the given cell, branches on the runtime TypeCode
 * of each result, and either returns an ErrorValue2 early or returns a double. One method
 * discounts a series of amounts by a rate. Three methods gather numeric arguments into a five-slot
 * array for FinancialFunctions. Two add up values or counts under a 1-to-30 argument rule, and the
 * last tests one argument for emptiness.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Security;
using System.Windows;
using System.Windows.Forms;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// The first child is the rate. Each later value is divided by (1+rate)^period, where period
	/// counts only the values actually used, array elements included. For example, rate 0.1 with
	/// 110 and 121 gives 110/1.1 + 121/1.21 = 100 + 100 = 200.
	/// </summary>
	private object EvaluateXnpv(DocumentNode node, Cell cell)
	{
		double total;
		object value;
		double rate;
		int period;
		int index;
		double amount;
		DocumentNode child;
		total = 0;
		value = EvaluateToken((DocumentNode)node.Children()[0], cell);
		value = FormulaHelper.ParseNumericText(value, Context.Document().xip());
		if (value is ErrorValue2)
		{
			return value;
		}
		rate = (double)value;
		// A rate of -1 would make the base of Math.Pow zero. So any rate whose rate+1 falls below
		// double.Epsilon returns DivisionByZero.
		if (rate + 1.0 < double.Epsilon)
		{
			return ErrorValue2.DivisionByZero;
		}
		// Period starts at 1, so even the first amount is discounted by one full period.
		period = 1;
		for (index = 1; index < node.Children().Count; index++)
		{
			child = (DocumentNode)node.Children()[index];
			value = EvaluateToken(child, cell);
			// Null arguments are skipped without using up a period.
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue2)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Object:
				// Arrays are read as jagged: each row is cast to Array. Only double and DateTime
				// elements are discounted. Other element types are skipped without advancing the
				// period, and an error element is returned at once.
				if (value is Array)
				{
					Array rows = (Array)value;
					for (int row = 0; row < rows.Length; row++)
					{
						Array items = (Array)rows.GetValue(row);
						for (int column = 0; column < items.Length; column++)
						{
							object item = items.GetValue(column);
							if (item == null)
							{
								continue;
							}
							if (item is ErrorValue2)
							{
								return item;
							}
							switch (Type.GetTypeCode(item.GetType()))
							{
							case TypeCode.Double:
								amount = (double)item;
								break;
							case TypeCode.DateTime:
								amount = FormatDetector.ToSerialDate((DateTime)item, Context.Document().xip());
								break;
							default:
								continue;
							}
							total += amount / Math.Pow(1.0 + rate, period);
							period++;
						}
					}
				}
				// Array elements were already added inside the loop, so this skips the shared
				// discount step below. Non-array objects are ignored.
				continue;
			case TypeCode.Boolean:
				// A boolean contributes 1 or 0 as a cash amount.
				amount = ((bool)value) ? 1.0 : 0.0;
				break;
			case TypeCode.Double:
				amount = (double)value;
				break;
			case TypeCode.DateTime:
				amount = FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
				break;
			case TypeCode.String:
				// A string must pass IsNumericCandidate and then double.Parse, which uses the
				// current culture. Failing either returns ErrorValue2.Value.
				if (!SpreadsheetUtilities.IsNumericCandidate((string)value))
				{
					return ErrorValue2.Value;
				}
				try
				{
					amount = double.Parse((string)value);
				}
				catch
				{
					return ErrorValue2.Value;
				}
				break;
			default:
				continue;
			}
			total += amount / Math.Pow(1.0 + rate, period);
			period++;
		}
		return total;
	}

	/// <summary>
	/// The child at position i fills values[i]. Nulls and types other than double or string leave
	/// that slot at 0, and so do any trailing arguments that are absent. A string returns
	/// ErrorValue2.Value. Once the children run out, the five slots go to PresentValue in order.
	/// </summary>
	private object EvaluateFiveValueFunction(DocumentNode node, Cell cell)
	{
		object value = default(object);
		TypeCode typeCode = default(TypeCode);
		double[] values;
		int index;
		DocumentNode child;
		values = new double[5];
		index = 0;
		do
		{
			// This check is the loop's only normal exit.
			if (index >= node.Children().Count)
			{
				return FinancialFunctions.PresentValue(values[0], values[1], values[2], values[3], values[4]);
			}
			child = (DocumentNode)node.Children()[index];
			value = EvaluateToken(child, cell);
			if (value != null)
			{
				if (value is ErrorValue2)
				{
					return value;
				}
				typeCode = Type.GetTypeCode(value.GetType());
				if (typeCode == TypeCode.Double)
				{
					values[index] = (double)value;
				}
				else if (typeCode == TypeCode.String)
				{
					return ErrorValue2.Value;
				}
			}
			index++;
		}
		while (true);
	}

	/// <summary>
	/// Collects arguments like EvaluateFiveValueFunction and then calls Payment.
	/// </summary>
	private object EvaluateFiveValueTest(DocumentNode node, Cell cell)
	{
		object value = default(object);
		TypeCode typeCode = default(TypeCode);
		double[] values;
		int index;
		DocumentNode child;
		values = new double[5];
		index = 0;
		do
		{
			if (index >= node.Children().Count)
			{
				// When both the first and second slots are 0, Payment is never called and
				// DivisionByZero is returned instead.
				if ((values[0] != 0.0) || (values[1] != 0.0))
				{
					return FinancialFunctions.Payment(values[0], values[1], values[2], values[3], values[4]);
				}
				else
				{
					return ErrorValue2.DivisionByZero;
				}
			}
			child = (DocumentNode)node.Children()[index];
			value = EvaluateToken(child, cell);
			if (value != null)
			{
				if (value is ErrorValue2)
				{
					return value;
				}
				typeCode = Type.GetTypeCode(value.GetType());
				if (typeCode == TypeCode.Double)
				{
					values[index] = (double)value;
				}
				else if (typeCode == TypeCode.String)
				{
					return ErrorValue2.Value;
				}
			}
			index++;
		}
		while (true);
	}

	/// <summary>
	/// Collects arguments like EvaluateFiveValueFunction and then calls PeriodCount.
	/// </summary>
	private object EvaluateFiveValueSum(DocumentNode node, Cell cell)
	{
		object value = default(object);
		TypeCode typeCode = default(TypeCode);
		double[] values;
		int index;
		DocumentNode child;
		values = new double[5];
		index = 0;
		do
		{
			if (index >= node.Children().Count)
			{
				return FinancialFunctions.PeriodCount(values[0], values[1], values[2], values[3], values[4]);
			}
			child = (DocumentNode)node.Children()[index];
			value = EvaluateToken(child, cell);
			if (value != null)
			{
				if (value is ErrorValue2)
				{
					return value;
				}
				typeCode = Type.GetTypeCode(value.GetType());
				if (typeCode == TypeCode.Double)
				{
					values[index] = (double)value;
				}
				else if (typeCode == TypeCode.String)
				{
					return ErrorValue2.Value;
				}
			}
			index++;
		}
		while (true);
	}

	/// <summary>
	/// Booleans and dates add 1. A double adds its own value when the first byte of the child's
	/// payload is in the listed set, and adds 1 otherwise. For example, 5 from a child whose
	/// payload starts with 23 adds 5, while the same value with no payload adds 1. Strings add 1
	/// only if they look numeric, and arrays add their numeric element count.
	/// </summary>
	private object EvaluateSumAndCount(DocumentNode node, Cell cell)
	{
		double total = default(double);
		object value = default(object);
		int index;
		DocumentNode child;
		string text;
		TypeCode typeCode = default(TypeCode);
		// Null, empty, and more-than-30 argument lists all throw the same CriteriaException,
		// tagged with the cell's address.
		if (node.Children() == null)
		{
			throw new CriteriaException(StatusCode.InvalidArgumentCount, " " + cell.Context().aect().jvp() + " " + cell.Address());
		}
		if (node.Children().Count == 0)
		{
			throw new CriteriaException(StatusCode.InvalidArgumentCount, " " + cell.Context().aect().jvp() + " " + cell.Address());
		}
		if (node.Children().Count > 30)
		{
			throw new CriteriaException(StatusCode.InvalidArgumentCount, " " + cell.Context().aect().jvp() + " " + cell.Address());
		}
		total = 0;
		for (index = 0; index < node.Children().Count; index++)
		{
			child = (DocumentNode)node.Children()[index];
			value = EvaluateToken(child, cell);
			if (value == null)
			{
				continue;
			}
			typeCode = Type.GetTypeCode(value.GetType());
			switch (typeCode)
			{
			case TypeCode.Boolean:
			case TypeCode.DateTime:
				total += 1;
				break;
			case TypeCode.Double:
				if (child.Payload() == null || child.Payload().Length <= 0)
				{
					total += 1;
				}
				else
				{
					switch (child.Payload()[0])
					{
					case 23:
					case 35:
					case 36:
					case 37:
					case 45:
					case 59:
					case 67:
					case 68:
					case 69:
					case 77:
					case 91:
					case 99:
					case 100:
					case 101:
					case 109:
					case 123:
						total += (double)value;
						break;
					default:
						total += 1;
						break;
					}
				}
				break;
			case TypeCode.String:
				text = (string)value;
				if (SpreadsheetUtilities.IsNumericCandidate(text))
				{
					total += 1;
				}
				break;
			default:
				// Other non-array objects add 1 unless they are ErrorValue2, so errors are neither
				// counted nor propagated.
				if (value is Array)
				{
					total += JaggedArrayMath.CountNumericElements(value);
				}
				else if (!(value is ErrorValue2))
				{
					total += 1;
				}
				break;
			}
		}
		return total;
	}

	/// <summary>
	/// Differs from EvaluateSumAndCount in three ways. Every string adds 1 whatever its content,
	/// the payload byte set is different, and arrays use CountArrayElements. Non-array objects,
	/// errors included, add nothing.
	/// </summary>
	private object EvaluateNumericAggregate(DocumentNode node, Cell cell)
	{
		double total = default(double);
		object value = default(object);
		int index;
		DocumentNode child;
		TypeCode typeCode = default(TypeCode);
		if (node.Children() == null)
		{
			throw new CriteriaException(StatusCode.InvalidArgumentCount, " " + cell.Context().aect().jvp() + " " + cell.Address());
		}
		if (node.Children().Count == 0)
		{
			throw new CriteriaException(StatusCode.InvalidArgumentCount, " " + cell.Context().aect().jvp() + " " + cell.Address());
		}
		if (node.Children().Count > 30)
		{
			throw new CriteriaException(StatusCode.InvalidArgumentCount, " " + cell.Context().aect().jvp() + " " + cell.Address());
		}
		total = 0;
		for (index = 0; index < node.Children().Count; index++)
		{
			child = (DocumentNode)node.Children()[index];
			value = EvaluateToken(child, cell);
			if (value == null)
			{
				continue;
			}
			typeCode = Type.GetTypeCode(value.GetType());
			switch (typeCode)
			{
			case TypeCode.Boolean:
			case TypeCode.DateTime:
			case TypeCode.String:
				total++;
				break;
			case TypeCode.Double:
				if (child.Payload() == null || child.Payload().Length <= 0)
				{
					total++;
				}
				else
				{
					switch (child.Payload()[0])
					{
					case 35:
					case 36:
					case 37:
					case 44:
					case 45:
					case 58:
					case 59:
					case 67:
					case 68:
					case 69:
					case 76:
					case 77:
					case 90:
					case 91:
					case 99:
					case 100:
					case 101:
					case 108:
					case 109:
					case 122:
					case 123:
						total += (double)value;
						break;
					default:
						total++;
						break;
					}
				}
				break;
			default:
				if (value is Array)
				{
					total += JaggedArrayMath.CountArrayElements(value);
				}
				break;
			}
		}
		return total;
	}

	/// <summary>
	/// Only the first child is read. Null and the empty string return 1, a non-empty string or any
	/// other scalar returns 0, and an array returns JaggedArrayMath.CountElements of it.
	/// </summary>
	private object EvaluateTextToNumber(DocumentNode node, Cell cell)
	{
		object value;
		DocumentNode child;
		double count;
		child = (DocumentNode)node.Children()[0];
		value = EvaluateToken(child, cell);
		if (value == null)
		{
			return 1d;
		}
		else if (value is Array)
		{
			count = JaggedArrayMath.CountElements(value);
			return count;
		}
		else if (value is string)
		{
			if (((string)value).Length != 0)
			{
				return 0d;
			}
			else
			{
				return 1d;
			}
		}
		else
		{
			return 0d;
		}
	}
}
