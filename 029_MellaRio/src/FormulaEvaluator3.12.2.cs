/*
 * Evaluates date and number formula functions for a cell by evaluating argument nodes through
 * Evaluate, converting the results with CellValueHelpers and handing them to DateBuilder,
 * DateConverter and ResultFactory. Error values from any argument are returned as the result
 * instead of being thrown, while a wrong argument count throws a RecordException naming the
 * workbook and cell address. Several methods accept an array argument and produce a jagged result
 * of the same row count, converting each element in turn. EvaluateEdate and
 * EvaluateDateWithHolidays share EvaluateNumericArgument and EvaluateOptionalNumber, which turn
 * empty (null) arguments into a serial of zero.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3 {

	/// <summary>
	/// Returns the fraction of a year between two date serials, chosen by an optional third
	/// argument (basis, default 0); accepts two or three arguments.
	/// </summary>
	private object EvaluateDateSpan(FormulaNode2 node, Cell3 cell) {
		int messageKey = 10;
		if (node.pdj() == null || node.pdj().Count < 2 || node.pdj().Count > 3)
			throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", messageKey) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", messageKey) + cell.Address());

		FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
		object startValue = CellValueHelpers.FormatCellValue(Evaluate(argument, cell), Context2.BookModel().xga(), Context2.BookModel().xhi());
		if (!(startValue is double))
			return startValue;
		// Only the whole-day part of each serial is used, so a time of day never changes the
		// result.
		double startDate = System.Math.Floor((double)startValue);

		argument = (FormulaNode2)node.pdj()[1];
		object endValue = CellValueHelpers.FormatCellValue(Evaluate(argument, cell), Context2.BookModel().xga(), Context2.BookModel().xhi());
		if (!(endValue is double))
			return endValue;
		double endDate = System.Math.Floor((double)endValue);

		int basis = 0;
		if (node.pdj().Count == 3) {
			argument = (FormulaNode2)node.pdj()[2];
			object basisValue = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
			if (!(basisValue is double))
				return basisValue;
			// The basis is truncated toward zero, so 1.9 selects case 1.
			basis = (int)ValueConverter2.ToDouble(basisValue);
		}

		// Each case orders the two dates itself, so swapping the arguments gives the same
		// non-negative result, and equal dates give 0.0.
		switch (basis) {
		case 0:
			if (startDate < endDate)
				return DateBuilder.fmz(startDate, endDate, false, Context2.BookModel().xga()) / 360.0;
			if (startDate > endDate)
				return DateBuilder.fmz(endDate, startDate, false, Context2.BookModel().xga()) / 360.0;
			return 0.0;
		case 1:
			if (startDate < endDate)
				return (endDate - startDate) / DateBuilder.fmz(startDate, endDate, Context2.BookModel().xga());
			if (startDate > endDate)
				return (startDate - endDate) / DateBuilder.fmz(endDate, startDate, Context2.BookModel().xga());
			return 0.0;
		case 2:
			// Actual day difference over 360, so start 0 and end 180 give 0.5; case 3 uses 365
			// instead.
			return System.Math.Abs(startDate - endDate) / 360.0;
		case 3:
			return System.Math.Abs(startDate - endDate) / 365.0;
		case 4:
			if (startDate < endDate)
				return DateBuilder.fmz(startDate, endDate, true, Context2.BookModel().xga()) / 360.0;
			if (startDate > endDate)
				return DateBuilder.fmz(endDate, startDate, true, Context2.BookModel().xga()) / 360.0;
			return 0.0;
		default:
			// Any basis outside 0 to 4 yields the number error rather than an exception.
			return ErrorValue2.Num;
		}
	}

	/// <summary>
	/// Converts a serial, or each element of an array, to a date and passes it with the optional
	/// return type (default 1) to ResultFactory.aoff.
	/// </summary>
	private object EvaluateArray(FormulaNode2 node, Cell3 cell) {
		int messageKey = 1;
		if (node.pdj() == null || node.pdj().Count < 1 || node.pdj().Count > 2)
			throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", messageKey) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", messageKey) + cell.Address());

		int returnType = 1;
		if (node.pdj().Count > 1) {
			object typeValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
			typeValue = CellValueHelpers.ConvertCellValue(Context2, typeValue, true);
			if (typeValue is ErrorValue2)
				return typeValue;
			returnType = (int)ValueConverter2.ToDouble(typeValue);
		}

		object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
		if (value is System.Array) {
			System.Array rows = (System.Array)value;
			object[][] result = new object[rows.Length][];
			System.Array row = (System.Array)rows.GetValue(0);
			// The width of the first row sizes every result row, so shorter rows leave trailing
			// nulls and null rows stay all null.
			int width = row.Length;
			for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
				result[rowIndex] = new object[width];
				row = (System.Array)rows.GetValue(rowIndex);
				if (row == null)
					continue;
				for (int column = 0; column < row.Length; column++) {
					object item = CellValueHelpers.ConvertCellValue(Context2, row.GetValue(column), true);
					// One bad element makes the error the result of the whole array.
					if (item is ErrorValue2)
						return item;
					System.DateTime date = DateConverter.asia((double)item, Context2.BookModel().xga());
					result[rowIndex][column] = ResultFactory.aoff(returnType, date);
				}
			}
			return result;
		}

		value = CellValueHelpers.ConvertCellValue(Context2, value, true);
		if (value is ErrorValue2)
			return value;
		double serial = (double)value;
		// Serials below 60 move back one day before conversion, so 59 is converted as 58.
		if (serial < 60.0)
			serial--;
		System.DateTime day = DateConverter.asia(serial, Context2.BookModel().xga());
		return ResultFactory.aoff(returnType, day);
	}

	/// <summary>
	/// Evaluates one argument as a DateTime; an empty value becomes the date for serial 0 and
	/// errors pass through unchanged.
	/// </summary>
	private object EvaluateNumericArgument(FormulaNode2 node, Cell3 cell) {
		object value = Evaluate(node, cell);
		if (value == null)
			return DateConverter.asia(0.0, Context2.BookModel().xga());
		if (value is ErrorValue2)
			return value;
		value = CellValueHelpers.ConvertCellValue(Context2, value, false);
		if (value is ErrorValue2)
			return value;
		return DateConverter.asia((double)value, Context2.BookModel().xga());
	}

	/// <summary>
	/// Evaluates one argument as a number, treating an empty value as 0.0.
	/// </summary>
	private object EvaluateOptionalNumber(FormulaNode2 node, Cell3 cell) {
		object value = Evaluate(node, cell);
		if (value == null)
			return 0.0;
		if (value is ErrorValue2)
			return value;
		return CellValueHelpers.ConvertCellValue(Context2, value, false);
	}

	/// <summary>
	/// Offsets the date in the first argument by the second, using the function name to pick the
	/// kind of offset; returns null for a null or unmatched name.
	/// </summary>
	private object EvaluateEdate(FormulaNode2 node, Cell3 cell, string functionName) {
		int messageKey = 9;
		object value = EvaluateNumericArgument((FormulaNode2)node.pdj()[0], cell);
		if (value is ErrorValue2)
			return value;
		System.DateTime startDate = (System.DateTime)value;
		object argument = null;
		string name = functionName;
		if (name == null)
			return null;

		if (name == RecordTableEnumerator.b("", messageKey)) {
			argument = EvaluateOptionalNumber((FormulaNode2)node.pdj()[1], cell);
			if (argument is ErrorValue2)
				return argument;
			// The month count is truncated to an int before AddMonths, so 2.7 adds 2 months.
			int months = (int)ValueConverter2.ToDouble(argument);
			return startDate.AddMonths(months);
		}

		if (name == RecordTableEnumerator.b("", messageKey)) {
			argument = EvaluateOptionalNumber((FormulaNode2)node.pdj()[1], cell);
			if (argument is ErrorValue2)
				return argument;
			int days = (int)ValueConverter2.ToDouble(argument);
			System.DateTime[] holidays = null;
			// The third argument is optional; when present it is converted to a DateTime array of
			// holidays for ResultFactory.aoff.
			if (node.pdj().Count >= 3) {
				argument = Evaluate((FormulaNode2)node.pdj()[2], cell);
				argument = CellValueHelpers.ToDateArray(argument, cell, Context2.BookModel().xga());
				if (argument is ErrorValue2)
					return argument;
				holidays = (System.DateTime[])argument;
			}
			return ResultFactory.aoff(startDate, days, holidays);
		}

		return null;
	}

	/// <summary>
	/// Works out a result between two dates with optional holidays, only when the node's own name
	/// matches; otherwise it returns null after both dates have been evaluated.
	/// </summary>
	private object EvaluateDateWithHolidays(FormulaNode2 node, Cell3 cell) {
		int messageKey = 17;
		object startValue = EvaluateNumericArgument((FormulaNode2)node.pdj()[0], cell);
		if (startValue is ErrorValue2)
			return startValue;
		object endValue = EvaluateNumericArgument((FormulaNode2)node.pdj()[1], cell);
		if (endValue is ErrorValue2)
			return endValue;

		System.DateTime startDate = (System.DateTime)startValue;
		System.DateTime endDate = (System.DateTime)endValue;
		object holidayValue = null;
		string name = node.pdg();
		if (name == null)
			return null;
		if (!(name == RecordTableEnumerator.b("", messageKey)))
			return null;

		System.DateTime[] holidays = null;
		if (node.pdj().Count >= 3) {
			holidayValue = Evaluate((FormulaNode2)node.pdj()[2], cell);
			holidayValue = CellValueHelpers.ToDateArray(holidayValue, cell, Context2.BookModel().xga());
			if (holidayValue is ErrorValue2)
				return holidayValue;
			holidays = (System.DateTime[])holidayValue;
		}
		return ResultFactory.aoff(startDate, endDate, holidays, Context2.BookModel().xga());
	}

	/// <summary>
	/// Converts the first argument to a date and hands it with an optional return type, default 1,
	/// to ResultFactory.aofh.
	/// </summary>
	private object EvaluateNumberFormat(FormulaNode2 node, Cell3 cell) {
		int messageKey = 19;
		if (node.pdj() == null || node.pdj().Count < 1 || node.pdj().Count > 2)
			throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", messageKey) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", messageKey) + cell.Address());

		object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
		value = CellValueHelpers.ConvertCellValue(Context2, value, true);
		if (value is ErrorValue2)
			return value;
		System.DateTime date = DateConverter.asia((double)value, Context2.BookModel().xga());
		int returnType = 1;

		if (node.pdj().Count > 1) {
			value = Evaluate((FormulaNode2)node.pdj()[1], cell);
			value = CellValueHelpers.ConvertCellValue(Context2, value, true);
			if (value is ErrorValue2)
				return value;
			// Unlike the date, the return type is only truncated here; any range checks are left
			// to ResultFactory.aofh.
			returnType = (int)ValueConverter2.ToDouble(value);
		}
		return ResultFactory.aofh(date, returnType);
	}

	/// <summary>
	/// Applies the function selected by functionCode to a single value, or to every element of an
	/// array argument, keeping the array's shape.
	/// </summary>
	private object EvaluateArrayElements(FormulaNode2 node, Cell3 cell, int functionCode) {
		int messageKey = 5;
		if (node.pdj() == null || node.pdj().Count != 1)
			throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", messageKey) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", messageKey) + cell.Address());

		FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
		object value = Evaluate(argument, cell);
		if (!(value is System.Array))
			return ResultFactory.aoff(functionCode, value, Context2.BookModel());

		System.Array rows = (System.Array)value;
		object row = rows.GetValue(0);
		object[][] result = new object[rows.Length][];
		// A first row that is not itself an array means a single-column result.
		int width = 1;
		if (row is System.Array)
			width = ((System.Array)row).Length;

		for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
			result[rowIndex] = new object[width];
			row = rows.GetValue(rowIndex);
			if (row == null)
				continue;
			if (row is System.Array) {
				System.Array items = (System.Array)row;
				for (int column = 0; column < items.Length; column++)
					result[rowIndex][column] = ResultFactory.aoff(functionCode, items.GetValue(column), Context2.BookModel());
			} else {
				result[rowIndex][0] = ResultFactory.aoff(functionCode, row, Context2.BookModel());
			}
		}
		return result;
	}

	/// <summary>
	/// Rounds the first argument to a number of decimals (default 2) and formats it as text, with
	/// group separators unless the third argument is true.
	/// </summary>
	private object EvaluateFormattedNumber(FormulaNode2 node, Cell3 cell) {
		int messageKey = 14;
		if (node.pdj() == null || node.pdj().Count < 1 || node.pdj().Count > 3)
			throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", messageKey) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", messageKey) + cell.Address());

		FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
		object number = Evaluate(argument, cell);
		number = CellValueHelpers.FormatCellText(number, Context2.BookModel().xga());
		if (number is ErrorValue2)
			return number;

		object option;
		if (node.pdj().Count <= 1) {
			option = 2.0;
		} else {
			argument = (FormulaNode2)node.pdj()[1];
			option = Evaluate(argument, cell);
			// A second argument that evaluates to empty also falls back to 2 decimals.
			if (option == null) {
				option = 2.0;
			} else {
				option = CellValueHelpers.FormatCellText(option, Context2.BookModel().xga());
				if (option is ErrorValue2)
					return option;
			}
		}

		int decimals = (int)ValueConverter2.ToDouble(option);
		double scale = System.Math.Pow(10.0, (double)decimals);
		double value = (double)number;
		double rounded;
		// Rounds half away from zero: 2.345 with 2 decimals becomes Truncate(234.5 + 0.5) / 100 =
		// 2.35, and -2.345 becomes -2.35. Negative decimals round to the left, so 1234 with -2
		// gives 1200.
		if (value > 0.0)
			rounded = System.Math.Truncate(value * scale + 0.5) / scale;
		else
			rounded = System.Math.Truncate(value * scale - 0.5) / scale;

		bool noCommas = false;
		if (node.pdj().Count == 3) {
			argument = (FormulaNode2)node.pdj()[2];
			option = Evaluate(argument, cell);
			// An empty third argument makes the whole result null; any non-boolean value keeps
			// grouping on.
			if (option == null)
				return null;
			if (option is bool)
				noCommas = (bool)option;
		}

		if (noCommas) {
			System.Text.StringBuilder plainFormat = new System.Text.StringBuilder(RecordTableEnumerator.b("", messageKey));
			// Decimal places are added to the format only for positive decimals, using the current
			// culture's decimal separator.
			if (decimals > 0) {
				plainFormat.Append(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				for (int index = 0; index < decimals; index++)
					plainFormat.Append(RecordTableEnumerator.b("", messageKey));
			}
			return rounded.ToString(plainFormat.ToString());
		}

		// The grouped format places the current culture's group separator between two copies of
		// the same format text.
		System.Text.StringBuilder groupedFormat = new System.Text.StringBuilder(RecordTableEnumerator.b("", messageKey) + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator + RecordTableEnumerator.b("", messageKey));
		if (decimals > 0) {
			groupedFormat.Append(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			for (int index = 0; index < decimals; index++)
				groupedFormat.Append(RecordTableEnumerator.b("", messageKey));
		}
		return rounded.ToString(groupedFormat.ToString());
	}
}
