/*
 * Evaluates a group of spreadsheet functions, each taking a formula node and the cell being
 * evaluated, resolving the node's first child through ResolveValue and then testing or
 * transforming the result. Most return a boolean, or, for array arguments, a jagged object[][] of
 * booleans with the input's shape; errors are either passed through, classified, or cause the
 * second child to be evaluated. The rate path gathers numeric values from a row or column and
 * hands them, with a starting guess, to PolynomialRootFinder.FindRate. Dates become serial numbers
 * under the document's 1904-date setting, read from Context at each use.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator7
{

	/// <summary>
	/// The first child must resolve to an array of rows, and the optional second child supplies the
	/// guess. A non-array first argument never yields a rate: its own error is returned, a
	/// non-number gives #VALUE!, and a number gives #NUM! when there is no second argument.
	/// </summary>
	private object ApplyArrayFunction(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode) node.Children()[0];
		object value = ResolveValue(argument, cell);
		if (!(value is System.Array))
		{
			if (value is ErrorValue2)
			{
				return value;
			}
			if (!(value is double))
			{
				return ErrorValue2.Value;
			}
			if (node.Children().Count <= 1)
			{
				return ErrorValue2.Number;
			}
			argument = (DocumentNode) node.Children()[1];
			value = ResolveValue(argument, cell);
			if (!(value is double))
			{
				if (value is ErrorValue2)
				{
					return value;
				}
				return ErrorValue2.Value;
			}
			// This holds for values at or below about -1. For example, -1 gives 0, so the result
			// is #VALUE!, while -0.5 gives 0.5, so the result is #NUM!.
			if ((double) value + 1d <= double.Epsilon)
			{
				return ErrorValue2.Value;
			}
			return ErrorValue2.Number;
		}
		// The first cell of the first row becomes firstValue and is passed to FindRate apart from
		// the remaining values.
		System.Array rows = (System.Array) value;
		object item = rows.GetValue(0);
		double firstValue = 0d;
		if (!(item is System.Array))
		{
			return ErrorValue2.Number;
		}
		object first = FormulaHelper.ParseNumericText(((System.Array) item).GetValue(0), Context.Document().IsDate1904());
		if (!(first is double))
		{
			return first;
		}
		firstValue = (double) first;
		ArrayList values = new ArrayList();
		// With several rows the data is a column, so only the first cell of each later row is
		// read. Nulls and non-array rows are skipped, errors end evaluation, DateTimes become
		// serial numbers, and other types are dropped.
		if (rows.Length > 1)
		{
			for (int index = 1; index < rows.Length; index++)
			{
				item = rows.GetValue(index);
				if (!(item is System.Array))
				{
					continue;
				}
				object entry = ((System.Array) item).GetValue(0);
				if (entry == null)
				{
					continue;
				}
				if (entry is ErrorValue2)
				{
					return entry;
				}
				switch (Type.GetTypeCode(entry.GetType()))
				{
				case TypeCode.Double:
					values.Add(entry);
					break;
				case TypeCode.DateTime:
					values.Add(FormatDetector.ToSerialDate((DateTime) entry, Context.Document().IsDate1904()));
					break;
				}
			}
		}
		else
		{
			// With one row, the entries after the first are read, and any entry that does not
			// parse to a double aborts with the parsed result.
			rows = (System.Array) rows.GetValue(0);
			for (int index = 1; index < rows.Length; index++)
			{
				item = rows.GetValue(index);
				if (item == null)
				{
					continue;
				}
				item = FormulaHelper.ParseNumericText(item, Context.Document().IsDate1904());
				if (!(item is double))
				{
					return item;
				}
				values.Add(item);
			}
		}
		// Only a first value and nothing after it gives #NUM!.
		if (values.Count < 1)
		{
			return ErrorValue2.Number;
		}
		// The typed copy succeeds because every value added above is a boxed double.
		double[] cashFlows = (double[]) values.ToArray(typeof(double));
		// A second argument that does not resolve to a double leaves the guess at 0.1.
		double guess = 0.1;
		if (node.Children().Count > 1)
		{
			argument = (DocumentNode) node.Children()[1];
			value = ResolveValue(argument, cell);
			if (value is double)
			{
				guess = (double) value;
			}
		}
		PolynomialRootFinder finder = new PolynomialRootFinder();
		return finder.FindRate(firstValue, cashFlows, guess);
	}


	/// <summary>
	/// A scalar error yields true for the eight kinds listed, and any other non-array value yields
	/// false. Arrays yield a mask: a flat array becomes one single-column row per element, and in
	/// both array branches GettingData maps to false.
	/// </summary>
	private object BuildBooleanMask(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode) node.Children()[0];
		object value = ResolveValue(argument, cell);
		if (value is ErrorValue2)
		{
			switch ((ErrorValue2) value)
			{
			case ErrorValue2.DivisionByZero:
			case ErrorValue2.NotAvailable:
			case ErrorValue2.Name:
			case ErrorValue2.Null:
			case ErrorValue2.Number:
			case ErrorValue2.Reference:
			case ErrorValue2.GettingData:
			case ErrorValue2.Value:
				return true;
			}
			return false;
		}
		if (!(value is System.Array))
		{
			return false;
		}
		System.Array rows = (System.Array) value;
		object row = rows.GetValue(0);
		object[][] result = new object[rows.Length][];
		if (!(row is System.Array))
		{
			for (int index = 0; index < rows.Length; index++)
			{
				result[index] = new object[1];
				row = rows.GetValue(index);
				if (!(row is ErrorValue2))
				{
					result[index][0] = false;
					continue;
				}
				switch ((ErrorValue2) row)
				{
				case ErrorValue2.DivisionByZero:
				case ErrorValue2.NotAvailable:
				case ErrorValue2.Name:
				case ErrorValue2.Null:
				case ErrorValue2.Number:
				case ErrorValue2.Reference:
				case ErrorValue2.Value:
					result[index][0] = true;
					break;
				default:
					result[index][0] = false;
					break;
				}
			}
			return result;
		}
		// The width comes from the first row. A null row becomes all false, and a row shorter than
		// the width leaves its trailing mask entries null.
		int width = ((System.Array) row).Length;
		for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
		{
			result[rowIndex] = new object[width];
			row = rows.GetValue(rowIndex);
			if (row == null)
			{
				for (int column = 0; column < width; column++)
				{
					result[rowIndex][column] = false;
				}
				continue;
			}
			System.Array cells = (System.Array) row;
			for (int column = 0; column < cells.Length; column++)
			{
				object entry = cells.GetValue(column);
				if (!(entry is ErrorValue2))
				{
					result[rowIndex][column] = false;
					continue;
				}
				switch ((ErrorValue2) entry)
				{
				case ErrorValue2.DivisionByZero:
				case ErrorValue2.NotAvailable:
				case ErrorValue2.Name:
				case ErrorValue2.Null:
				case ErrorValue2.Number:
				case ErrorValue2.Reference:
				case ErrorValue2.Value:
					result[rowIndex][column] = true;
					break;
				default:
					result[rowIndex][column] = false;
					break;
				}
			}
		}
		return result;
	}


	/// <summary>
	/// The second child is evaluated only when the first resolves to one of the seven listed error
	/// kinds, and its result is returned as is. Other errors and all non-error values are returned
	/// unchanged.
	/// </summary>
	private object ResolveSingleValue(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode) node.Children()[0];
		object value = ResolveValue(argument, cell);
		if (!(value is ErrorValue2))
		{
			return value;
		}
		switch ((ErrorValue2) value)
		{
		case ErrorValue2.DivisionByZero:
		case ErrorValue2.NotAvailable:
		case ErrorValue2.Name:
		case ErrorValue2.Null:
		case ErrorValue2.Number:
		case ErrorValue2.Reference:
		case ErrorValue2.Value:
		{
			argument = (DocumentNode) node.Children()[1];
			return ResolveValue(argument, cell);
		}
		}
		return value;
	}


	/// <summary>
	/// Any array is true without its contents being examined. Errors outside the six listed kinds,
	/// including NotAvailable, give false.
	/// </summary>
	private object IsTruthyValue(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode) node.Children()[0];
		object value = ResolveValue(argument, cell);
		if (value is System.Array)
		{
			return true;
		}
		if (!(value is ErrorValue2))
		{
			return false;
		}
		switch ((ErrorValue2) value)
		{
		case ErrorValue2.DivisionByZero:
		case ErrorValue2.Name:
		case ErrorValue2.Null:
		case ErrorValue2.Number:
		case ErrorValue2.Reference:
		case ErrorValue2.Value:
		{
			return true;
		}
		}
		return false;
	}


	private object IsSpecialValue(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode) node.Children()[0];
		object value = ResolveValue(argument, cell);
		if (value is ErrorValue2)
		{
			// Only NotAvailable gives true, and every non-error value gives false.
			return (ErrorValue2) value == ErrorValue2.NotAvailable;
		}
		return false;
	}


	private object IsNumericArgument(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode) node.Children()[0];
		object value = ResolveValue(argument, cell);
		if (value == null)
		{
			return false;
		}
		if (value is System.Array)
		{
			// Arrays produce a per-element mask from JaggedArrayMath, while scalars are true only
			// for Double or DateTime.
			return JaggedArrayMath.NonNullMask(value);
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Double:
		case TypeCode.DateTime:
		{
			return true;
		}
		}
		return false;
	}


	/// <summary>
	/// The branch depends on the first payload byte of the argument rather than on its value. Token
	/// 21 returns the argument's child count as a boxed int, not a double, so three children give
	/// 3, and any other token gives 1.0.
	/// </summary>
	private object CountArguments(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode) node.Children()[0];
		byte token = argument.Payload()[0];
		if (token == 17)
		{
			return ResolveValue(argument, cell);
		}
		if (token == 21)
		{
			return argument.Children().Count;
		}
		return 1d;
	}


	/// <summary>
	/// The argument is resolved before the name is checked. The node name then selects one of eight
	/// conversions through a shared table, and a null or unknown name gives null.
	/// </summary>
	private object ConvertToTypedValue(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode) node.Children()[0];
		object value = ResolveValue(argument, cell);
		string name = node.Name();
		if (name == null)
		{
			return null;
		}
		// The table is built on first use and kept in LookupTables.LookupTable056, so later calls
		// reuse it.
		if (LookupTables.LookupTable056 == null)
		{
			Dictionary<string, int> functions = new Dictionary<string, int>(8);
			functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6), 0);
			functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6), 1);
			functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6), 2);
			functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6), 3);
			functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6), 4);
			functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6), 5);
			functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6), 6);
			functions.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6), 7);
			LookupTables.LookupTable056 = functions;
		}
		int index;
		if (!LookupTables.LookupTable056.TryGetValue(name, out index))
		{
			return null;
		}
		switch (index)
		{
		case 0:
		{
			// Errors pass through, null gives false, and any other value gives true only when it
			// is a bool.
			if (value is ErrorValue2)
			{
				return value;
			}
			if (value == null)
			{
				return false;
			}
			return value is bool;
		}
		case 1:
		{
			return ValueConverter3.BuildInverseMask(value);
		}
		case 2:
		{
			return ValueConverter3.BuildBooleanMask(value);
		}
		case 3:
		{
			return ValueConverter3.IsEven(value, Context.Document().IsDate1904());
		}
		case 4:
		{
			return ValueConverter3.IsOdd(value, Context.Document().IsDate1904());
		}
		case 5:
		{
			return ValueConverter3.MapEnumToNumber(value);
		}
		case 6:
		{
			return ValueConverter3.ConvertToDouble(value, Context.Document().IsDate1904());
		}
		case 7:
		{
			return ValueConverter3.GetStorageSize(value);
		}
		}
		return null;
	}


	private object IsCellReference(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode) node.Children()[0];
		// Without a payload, the value decides: a RangeBounds is true, null is false, and anything
		// else depends on whether the argument is named "N".
		if (argument.Payload() == null || argument.Payload().Length == 0)
		{
			object value = ResolveValue(argument, cell);
			if (value == null)
			{
				return false;
			}
			if (value is string)
			{
				return argument.Name() == "N";
			}
			if (value is RangeBounds)
			{
				return true;
			}
			return argument.Name() == "N";
		}
		byte token = argument.Payload()[0];
		switch (token)
		{
		case 36:
		case 37:
		case 44:
		case 45:
		case 58:
		case 59:
		case 68:
		case 69:
		case 76:
		case 77:
		case 90:
		case 91:
		case 100:
		case 101:
		case 108:
		case 109:
		case 122:
		case 123:
		{
			return true;
		}
		case 22:
		case 23:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 64:
		case 96:
		{
			return false;
		}
		// These tokens refer to a defined name. With no defined names the result is false before
		// the payload is read.
		case 35:
		case 67:
		case 99:
		{
			if (Context.Sheets().DefinedNames().Count == 0)
			{
				return false;
			}
			// The index is a 1-based ushort in payload bytes 1 and 2, so a stored 1 selects
			// GetAt(0), and a name whose bounds are null gives false.
			ushort recordIndex = BitConverter.ToUInt16(argument.Payload(), 1);
			CellRecord record = Context.Sheets().DefinedNames().GetAt(recordIndex - 1);
			int[] bounds = record.GetBounds(0, 0, false);
			if (bounds == null)
			{
				return false;
			}
			return true;
		}
		}
		// Other tokens fall back to resolving the argument and test whether it produced a
		// RangeBounds.
		object resolved = ResolveValue(argument, cell);
		if (resolved == null)
		{
			return false;
		}
		if (!(resolved is RangeBounds))
		{
			return false;
		}
		return true;
	}


	private object IsBlankArgument(DocumentNode node, Cell cell)
	{
		DocumentNode argument = (DocumentNode) node.Children()[0];
		// Only a null resolution counts as blank, so empty strings and zero give false.
		object value = ResolveValue(argument, cell);
		if (value == null)
		{
			return true;
		}
		return false;
	}


}
