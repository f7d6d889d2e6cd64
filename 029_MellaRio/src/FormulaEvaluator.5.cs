internal partial class FormulaEvaluator {
	/// <summary>
	/// Evaluates the first element of node.pdj() and returns text. A null result becomes an empty
	/// string, and an ErrorValue2 is passed through unchanged. A jagged array has each element
	/// trimmed, and any other value is converted to a string and handed to TextFunctions.ajrq.
	/// </summary>
	private object ResolveTextArray(FormulaNode2 node, Cell3 cell) {
		FormulaNode2 argument;
		object value;
		argument = (FormulaNode2)node.pdj()[0];
		value = Evaluate(argument, cell);
		if (value == null) return "";
		if (value is ErrorValue2) return value;
		if (value is object[][]) {
			object[][] rows;
			// Elements are rewritten in place on the array that CloneJagged returns, and null rows
			// and null items are left as they are. For example, the row {" a ", 5} becomes {"a",
			// "5"}, because each item goes through ToString before Trim.
			rows = JaggedArrayHelper.CloneJagged((object[][])value);
			for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
				object[] row;
				row = rows[rowIndex];
				if (row == null) continue;
				for (int columnIndex = 0; columnIndex < row.Length; columnIndex++) {
					object item;
					item = row[columnIndex];
					if (item == null) continue;
					row[columnIndex] = item.ToString().Trim();
				}
			}
			return rows;
		}
		// ToStringValue can produce an ErrorValue2, so the next check must run first; otherwise
		// the cast to string would throw an InvalidCastException.
		value = CellValueHelpers.ToStringValue(value);
		if (value is ErrorValue2) return value;
		return TextFunctions.ajrq((string)value);
	}
	/// <summary>
	/// Coerces the first argument to a number. A null result gives 0d and a Boolean gives an error.
	/// Strings are parsed with TextHelper.ayjn, and everything else is returned untouched.
	/// </summary>
	private object ResolveNumericArg(FormulaNode2 node, Cell3 cell) {
		FormulaNode2 argument;
		object value;
		argument = (FormulaNode2)node.pdj()[0];
		value = Evaluate(argument, cell);
		if (value == null) return 0d;
		System.TypeCode typeCode;
		typeCode = System.Type.GetTypeCode(value.GetType());
		if (typeCode == System.TypeCode.Boolean) return ErrorValue2.Value;
		// Any non-string, including an ErrorValue2 or an array, is returned as is, without any
		// numeric check.
		if (typeCode != System.TypeCode.String) return value;
		string text;
		text = value.ToString().Replace("", (string)null);
		// An empty string is an error here, even though a null evaluation result gives 0d.
		if (text == null || text == "") return ErrorValue2.Value;
		value = TextHelper.ayjn(text, true);
		// A string result from ayjn is treated as a failed conversion.
		if (value is string) return ErrorValue2.Value;
		return value;
	}
	/// <summary>
	/// Parses a string argument into a number. The optional second and third arguments set the
	/// decimal and group separators, and a trailing run of percent signs divides the result by 100
	/// for each sign.
	/// </summary>
	private object ParsePercentValue(FormulaNode2 node, Cell3 cell) {
		FormulaNode2 argument;
		object value;
		argument = (FormulaNode2)node.pdj()[0];
		value = Evaluate(argument, cell);
		if (value == null) return 0d;
		object decimalArgument;
		string decimalSeparator;
		decimalArgument = null;
		decimalSeparator = string.Empty;
		// Only the first character of a longer separator argument is kept, so ",;" uses ",". A
		// null or empty result falls back to the culture default below.
		if (node.pdj().Count >= 2) {
			decimalArgument = Evaluate((FormulaNode2)node.pdj()[1], cell);
			if (decimalArgument != null) {
				decimalSeparator = decimalArgument.ToString();
				if (decimalSeparator.Length > 1) {
					char firstDecimal;
					firstDecimal = decimalSeparator[0];
					decimalSeparator = firstDecimal.ToString();
				}
			}
		}
		if (string.IsNullOrEmpty(decimalSeparator)) {
			char defaultDecimal;
			// Uses the first character of the NumberFormat separator from
			// CultureInfoProvider.aodu().
			defaultDecimal = CultureInfoProvider.aodu().NumberFormat.NumberDecimalSeparator[0];
			decimalSeparator = defaultDecimal.ToString();
		}
		object groupArgument;
		string groupSeparator;
		groupArgument = null;
		groupSeparator = string.Empty;
		if (node.pdj().Count >= 3) {
			groupArgument = Evaluate((FormulaNode2)node.pdj()[2], cell);
			if (groupArgument != null) {
				groupSeparator = groupArgument.ToString();
				if (groupSeparator.Length > 1) {
					char firstGroup;
					firstGroup = groupSeparator[0];
					groupSeparator = firstGroup.ToString();
				}
			}
		}
		if (string.IsNullOrEmpty(groupSeparator)) {
			char defaultGroup;
			defaultGroup = CultureInfoProvider.aodu().NumberFormat.NumberGroupSeparator[0];
			groupSeparator = defaultGroup.ToString();
		}
		// The listed types give an error, and that includes Object-typed values such as arrays.
		// Other numeric type codes, such as Int32, Double or Decimal, are returned unchanged. Only
		// strings go on to be parsed.
		switch (System.Type.GetTypeCode(value.GetType())) {
		case System.TypeCode.Empty:
		case System.TypeCode.Object:
		case System.TypeCode.DBNull:
		case System.TypeCode.Boolean:
		case System.TypeCode.Char:
		case System.TypeCode.Byte:
		case System.TypeCode.DateTime:
			return ErrorValue2.Value;
		case System.TypeCode.String:
			break;
		default:
			return value;
		}
		string text;
		text = value.ToString().Replace("", (string)null);
		// Unlike ResolveNumericArg, an empty string yields 0d here rather than an error.
		if (text == null || text == "") return 0d;
		// More than one decimal separator is rejected. For example, with "." the text "1.2.3" has
		// IndexOf 1 and LastIndexOf 3, so it gives an error.
		if (text.IndexOf(decimalSeparator) != text.LastIndexOf(decimalSeparator)) return ErrorValue2.Value;
		int decimalIndex;
		decimalIndex = text.IndexOf(decimalSeparator);
		// A group separator after the decimal separator is rejected. With "." as decimal and ","
		// as group, "1.234,5" has decimalIndex 1, which is less than the last group index 5, so it
		// gives an error. Otherwise every group separator is removed, so "1,234.5" becomes
		// "1234.5".
		if (decimalIndex >= 0 && decimalIndex < text.LastIndexOf(groupSeparator)) return ErrorValue2.Value;
		text = text.Replace(groupSeparator, "");
		int percentCount;
		percentCount = 0;
		if (text.EndsWith("")) {
			int percentIndex;
			percentIndex = text.IndexOf("");
			// Every character from percentIndex to the end must be '%', so percent signs may
			// appear only as a trailing run; percentCount is the length of that run.
			for (int position = percentIndex; position < text.Length; position++) {
				if (text[position] != '%') return ErrorValue2.Value;
			}
			percentCount = text.Length - percentIndex;
			text = text.Replace("", "");
		}
		value = TextHelper.ayjn(text, true);
		if (value is string) return ErrorValue2.Value;
		// Non-double results from ayjn are returned without percent scaling.
		if (!(value is double)) return value;
		if (percentCount <= 0) return value;
		// Divides by 100 raised to percentCount. For example, a parsed 50 with percentCount 2
		// gives 50 / 10000 = 0.005.
		return (double)value / System.Math.Pow(100d, (double)percentCount);
	}
	/// <summary>
	/// Resolves the cell at row and column. When node.pdi().pdg() names an entry in
	/// FunctionTable.azft, the index chosen there decides whether a value, a constant, or a
	/// CellRange5 is returned. Otherwise the code falls through to the general read at the end.
	/// </summary>
	private object ResolveReference(FormulaNode2 node, SheetContext sheet, Cell3 cell, int row, int column) {
		Cell3 target;
		object value;
		string functionName;
		int functionIndex;
		if (node != null && node.pdi() != null && (functionName = node.pdi().pdg()) != null) {
			// The table is built once and stored in the static FunctionTable.azft. Its 13 indices
			// match switch cases 0 to 12.
			if (FunctionTable.azft == null) {
				System.Collections.Generic.Dictionary<string, int> table;
				table = new System.Collections.Generic.Dictionary<string, int>(13);
				table.Add("", 0);
				table.Add("", 1);
				table.Add("", 2);
				table.Add("", 3);
				table.Add("", 4);
				table.Add("", 5);
				table.Add("", 6);
				table.Add("", 7);
				table.Add("", 8);
				table.Add("", 9);
				table.Add("", 10);
				table.Add("", 11);
				table.Add("", 12);
				FunctionTable.azft = table;
			}
			if (FunctionTable.azft.TryGetValue(functionName, out functionIndex)) {
				switch (functionIndex) {
				case 0:
					// Uses a reference comparison to test whether this node is the second element
					// of node.pdi().pdj(). If it is, a CellRange5 is returned instead of the
					// cell's value.
					if (node.pdi().pdj()[1] == (object)node) {
						CellRange5 reference;
						reference = default(CellRange5);
						reference.ayfq.StartColumn = reference.ayfq.StartRow = row;
						reference.ayfq.EndColumn = reference.ayfq.EndRow = column;
						reference.ayfo = sheet.juy();
						return reference;
					}
					// DispatchTo runs before the value is read, and a blank cell yields null
					// rather than a value.
					target = sheet.jsq().adzx(row, column, false);
					DispatchTo(cell, target);
					if (target.ValueKind() == CellKind6.Blank) return null;
					value = ResolveValue(target);
					return value;
				case 1:
					// Returns the 1-based column number, so column 0 gives 1. Case 8 does the same
					// for the row.
					return (double)(column + 1);
				case 2:
				case 3:
					return 1d;
				case 4:
					target = sheet.jsq().adzx(row, column, false);
					DispatchTo(cell, target);
					value = ResolveValue(target);
					return value;
				case 5:
				case 6:
					target = sheet.jsq().adzx(row, column, false);
					DispatchTo(cell, target);
					value = ResolveValue(target);
					// Gives 1d or 0d: a null value gives 0d, a Double gives 1d, and any other type
					// gives 0d.
					if (value == null) return 0d;
					if (node.pdi().pdg() == "") return 1d;
					if (System.Type.GetTypeCode(value.GetType()) != System.TypeCode.Double) return 0d;
					return 1d;
				case 7:
					// Returns a CellRange5 that also carries ayfn and ayfp, but only when
					// node.pdi().pdi() is named "SPREADSHEET" and this node is not the first
					// element of node.pdi().pdj().
					if (node.pdi().pdi() != null && node.pdi().pdj()[0] != (object)node && node.pdi().pdi().pdg() == "SPREADSHEET") {
						CellRange5 outerReference;
						outerReference = default(CellRange5);
						outerReference.ayfq.StartRow = row;
						outerReference.ayfq.StartColumn = row;
						outerReference.ayfq.EndRow = column;
						outerReference.ayfq.EndColumn = column;
						outerReference.ayfo = sheet.juy();
						outerReference.ayfn = Context.acym().red();
						outerReference.ayfp = sheet;
						return outerReference;
					}
					// Unlike the other branches, this uses the two-argument adzx and returns null
					// for a missing target before calling DispatchTo.
					target = sheet.jsq().adzx(row, column);
					if (target == null) return null;
					DispatchTo(cell, target);
					value = ResolveValue(target);
					return value;
				case 8:
					return (double)(row + 1);
				case 9:
					target = sheet.jsq().adzx(row, column, false);
					DispatchTo(cell, target);
					if (target.ValueKind() == CellKind6.Blank) return null;
					value = ResolveValue(target);
					return value;
				case 10:
				case 11:
					// Both cases return a CellRange5 without reading the cell.
					CellRange5 fullReference;
					fullReference = default(CellRange5);
					fullReference.ayfq.StartRow = row;
					fullReference.ayfq.StartColumn = row;
					fullReference.ayfq.EndRow = column;
					fullReference.ayfq.EndColumn = column;
					fullReference.ayfo = sheet.juy();
					fullReference.ayfn = Context.acym().red();
					fullReference.ayfp = sheet;
					return fullReference;
				case 12:
					if (node.pdi().pdj()[1] == (object)node) {
						CellRange5 argumentReference;
						argumentReference = default(CellRange5);
						argumentReference.ayfq.StartRow = row;
						argumentReference.ayfq.StartColumn = row;
						argumentReference.ayfq.EndRow = column;
						argumentReference.ayfq.EndColumn = column;
						argumentReference.ayfo = sheet.juy();
						argumentReference.ayfn = Context.acym().red();
						argumentReference.ayfp = sheet;
						return argumentReference;
					}
					target = sheet.jsq().adzx(row, column, false);
					DispatchTo(cell, target);
					if (target.ValueKind() == CellKind6.Blank) return null;
					value = ResolveValue(target);
					return value;
				}
			}
		}
		target = sheet.jsq().adzx(row, column, false);
		DispatchTo(cell, target);
		if (target.ValueKind() == CellKind6.Blank) return null;
		value = ResolveValue(target);
		// While Suspended, reading an enabled formula cell from a calling cell that is not enabled
		// records a CellState. The state is stored under the key built here and also appended to
		// Records, and Level captures Index.Count at that moment. Setting cell.Enabled(true) keeps
		// this branch from running again for that cell while it stays enabled, and a repeated key
		// overwrites the earlier entry in Lookup().
		if (Suspended && target.HasFormula() && target.Enabled() && cell != null && !cell.Enabled()) {
			string key;
			key = string.Concat(cell.Workbook2().aead().jsx(), "", cell.Address());
			CellState state;
			state = new CellState();
			FormulaNode2 formula;
			formula = Context.acym().rew().khs(cell);
			state.Style = formula;
			state.Index = 1;
			state.ayag = cell.Value2();
			state.IsDirty = false;
			state.Level = Index.Count;
			state.Owner = cell;
			cell.Enabled(true);
			Lookup()[key] = state;
			Records.Add(state);
		}
		return value;
	}
	/// <summary>
	/// Builds a matrix of doubles with one row per sheet row and one column per sheet column. For
	/// example, rows 2 to 4 by columns 0 to 1 gives 3×2. The read is strict: a missing cell, a null
	/// value or a non-numeric type returns an error, and an ErrorValue2 is returned as it is.
	/// </summary>
	private object FillValueMatrix(FormulaNode2 node, SheetContext sheet, Cell3 cell, int firstRow, int lastRow, int firstColumn, int lastColumn) {
		double[][] values;
		values = new double[lastRow - firstRow + 1][];
		for (int index = 0; index < lastRow - firstRow + 1; index++) values[index] = new double[lastColumn - firstColumn + 1];
		for (int row = firstRow; row <= lastRow; row++) {
			Track track;
			track = sheet.jsq().aeac().ttg(row);
			// A row with no track is skipped and stays all zeros, while a missing cell inside an
			// existing row is an error.
			if (track == null) continue;
			for (int column = firstColumn; column <= lastColumn; column++) {
				Cell3 current;
				current = track.FindAt(column);
				if (current == null) return ErrorValue2.Value;
				object value;
				value = ResolveValue(current);
				if (value == null) return ErrorValue2.Value;
				if (value is ErrorValue2) return value;
				switch (System.Type.GetTypeCode(value.GetType()))
				{
				case System.TypeCode.Double:
					values[row - firstRow][column - firstColumn] = (double)value;
					break;
				case System.TypeCode.DateTime:
					// A DateTime is converted to a double through DateConverter.asia, using
					// Context.BookModel().xga().
					values[row - firstRow][column - firstColumn] = DateConverter.asia((System.DateTime)value, Context.BookModel().xga());
					break;
				default:
					return ErrorValue2.Value;
				}
			}
		}
		return values;
	}
	/// <summary>
	/// A lenient variant of FillValueMatrix. Missing rows and cells stay 0, and every non-double
	/// value, including DateTime, becomes 0. An ErrorValue2 is returned only when ignoreErrors is
	/// false; otherwise it becomes 0.
	/// </summary>
	private object FillValueMatrixChecked(FormulaNode2 node, SheetContext sheet, Cell3 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool ignoreErrors) {
		double[][] values;
		values = new double[lastRow - firstRow + 1][];
		for (int index = 0; index < lastRow - firstRow + 1; index++) values[index] = new double[lastColumn - firstColumn + 1];
		for (int row = firstRow; row <= lastRow; row++) {
			Track track;
			track = sheet.jsq().aeac().ttg(row);
			if (track == null) continue;
			for (int column = firstColumn; column <= lastColumn; column++) {
				Cell3 current;
				current = track.FindAt(column);
				if (current == null) continue;
				object value;
				value = ResolveValue(current);
				if (!ignoreErrors && value is ErrorValue2) return value;
				if (value is double) {
					values[row - firstRow][column - firstColumn] = (double)value;
				} else {
					values[row - firstRow][column - firstColumn] = 0d;
				}
			}
		}
		return values;
	}
}
