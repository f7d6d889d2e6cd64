internal partial class FormulaEvaluator3 {
	/// <summary>
	/// Evaluates each child of the node and fills three parallel lists, one entry per child: the
	/// value, the child's rendered formula text, and a single parsed reference or null. After the
	/// call, the three lists have grown by the same count.
	/// </summary>
	private void CollectFormulaText(DocumentNode node, Cell cell, System.Collections.ArrayList values, System.Collections.ArrayList texts, RecordList6 references) {
		if (node.Children() == null)
			return;
		for (int index = 0; index < node.Children().Count; index++) {
			DocumentNode child = (DocumentNode)node.Children()[index];
			object value = EvaluateToken(child, cell);
			// An error result is stored as its formatted token instead of the error object. Inside
			// arrays, the same replacement is written in place, but only down to two levels (rows,
			// then columns).
			if (value is ErrorValue2) {
				value = CodeConverter.FormatToken((ErrorValue2)value);
			} else if (value is System.Array) {
				System.Array rows = (System.Array)value;
				for (int row = 0; row < rows.Length; row++) {
					object item = rows.GetValue(row);
					if (item is ErrorValue2) {
						rows.SetValue(CodeConverter.FormatToken((ErrorValue2)item), row);
					} else if (item is System.Array) {
						System.Array columns = (System.Array)item;
						for (int column = 0; column < columns.Length; column++) {
							object entry = columns.GetValue(column);
							if (entry is ErrorValue2) {
								columns.SetValue(CodeConverter.FormatToken((ErrorValue2)entry), column);
							}
						}
					}
				}
			}

			values.Add(value);
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			// The text is rendered relative to the current cell's row and column, so relative
			// references appear as seen from this cell.
			Context.Sheets().rfp().AppendTo(text, child, cell.Row(), cell.Column(), false);
			texts.Add(text.ToString());
			// A child with no payload still adds a null, which keeps the references list aligned
			// by index with values and texts.
			if (child.Payload() == null) {
				references.Add(null);
				continue;
			}

			RecordList6 parsed = new RecordList6();
			// The payload is read over its whole range, from 0 to Length - 1. It counts as a
			// reference only when it yields exactly one record; zero or several records store
			// null.
			SerializerDispatch.ReadRecord(child.Payload(), 0, child.Payload().Length - 1, cell.Row(), cell.Column(), Context.Sheets(), cell.Context(), parsed, false, null, cell.Context().aect().jvp());
			if (parsed.Count == 1)
				references.Add(parsed[0]);
			else
				references.Add(null);
		}
	}

	/// <summary>
	/// Formats the first child's value using the second child as a format text. Any child count
	/// other than two throws with the sheet name and the cell address.
	/// </summary>
	private object ConvertOperand(DocumentNode node, Cell cell) {
		if (node.Children() == null || node.Children().Count != 2)
			throw new CriteriaException(StatusCode.MissingArguments, $"{cell.Context().aect().jvp()}.{cell.Address()}");

		DocumentNode valueNode = (DocumentNode)node.Children()[0];
		object value = EvaluateToken(valueNode, cell);
		// A missing value is treated as the number 0, so an empty operand is formatted like zero.
		if (value == null)
			value = 0d;
		else if (value is ErrorValue2)
			return value;

		bool isNumber = true;
		// isNumber chooses the final branch: numbers go to number-section formatting, dates to
		// date-section formatting. Booleans and other unhandled types return early and are never
		// formatted.
		System.TypeCode valueType = System.Type.GetTypeCode(value.GetType());
		switch (valueType) {
			case System.TypeCode.Boolean:
				if ((bool)value)
					return "";
				return "";
			case System.TypeCode.Double:
				break;
			case System.TypeCode.DateTime:
				isNumber = false;
				break;
			case System.TypeCode.String:
				{
					string text = (string)value;
					// Numeric-looking text becomes a double and date-like text becomes a DateTime.
					// If parsing fails, or the text is neither, the original string is returned
					// unchanged.
					if (SpreadsheetUtilities.IsNumericCandidate(text)) {
						try {
							value = double.Parse(text);
						} catch {
							return value;
						}
					} else if (SpreadsheetUtilities.ContainsRegexMatch(text)) {
						try {
							value = System.DateTime.Parse(text);
							isNumber = false;
						} catch {
							return value;
						}
					} else {
						return value;
					}
				}
				break;
			default:
				return value.ToString();
		}

		DocumentNode formatNode = (DocumentNode)node.Children()[1];
		object format = EvaluateToken(formatNode, cell);
		// The format is evaluated only after the value has been classified, so an error in the
		// value wins over an error in the format.
		if (format == null)
			return "";
		if (format is ErrorValue2)
			return format;

		string formatText;
		System.TypeCode formatType = System.Type.GetTypeCode(format.GetType());
		if (formatType == System.TypeCode.Boolean) {
			return ErrorValue2.Number;
		} else if (formatType == System.TypeCode.Double) {
			formatText = format.ToString();
		} else if (formatType == System.TypeCode.String) {
			formatText = (string)format;
		} else {
			return format.ToString();
		}

		// A number paired with a date-style format is turned into a date before formatting.
		// Negative numbers give the Number error because they have no date.
		if (System.Text.RegularExpressions.Regex.IsMatch(formatText, FormatHelper.DateTokenPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase) && isNumber) {
			if (formatText == "" || formatText == "")
				return (double)(int)((double)value * 24d);
			if ((double)value < 0d)
				return ErrorValue2.Number;
			value = FormatDetector.ToDateTimeValue((double)value, Context.Document().xip());
			isNumber = false;
		}

		if (!isNumber) {
			System.DateTime date = (System.DateTime)value;
			// Only the first section returned by ParseFormatTokens is used as the date format.
			object[] parts = FormatHelper.ParseFormatTokens(formatText, (CultureCode)Context.Document().xjx(), false);
			formatText = (string)parts[0];
			return FormatHelper.FormatDateSections(formatText, date, (CultureCode)Context.Document().xjx(), Context.Document().xip());
		}

		double number = (double)value;
		return FormatHelper.FormatNumberSections(formatText, number, Context.Document().xip(), false);
	}

	/// <summary>
	/// Takes two equal-shaped 2-D arrays and an optional third argument, then passes both arrays
	/// flattened to ArrayCalculator.CalculateYield. The third argument replaces the 0.1 default
	/// only when it evaluates to a double.
	/// </summary>
	private object ComputeMatrixFunction(DocumentNode node, Cell cell) {
		object firstValue = EvaluateToken((DocumentNode)node.Children()[0], cell);
		object secondValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
		double guess = 0.1;
		if (node.Children().Count == 3) {
			object guessValue = EvaluateToken((DocumentNode)node.Children()[2], cell);
			if (guessValue != null && System.Type.GetTypeCode(guessValue.GetType()) == System.TypeCode.Double)
				guess = (double)guessValue;
		}

		// Scalar arguments are rejected. An error in the first argument is passed through, a
		// scalar paired with an array gives Value, and two scalars give NotAvailable.
		if (firstValue == null || secondValue == null)
			return ErrorValue2.NotAvailable;
		if (!(firstValue is System.Array)) {
			if (firstValue is ErrorValue2)
				return firstValue;
			if (secondValue is System.Array)
				return ErrorValue2.Value;
			return ErrorValue2.NotAvailable;
		}

		if (!(secondValue is System.Array)) {
			if (secondValue is ErrorValue2)
				return secondValue;
			return ErrorValue2.Value;
		}

		System.Array firstRows = (System.Array)firstValue;
		int rowCount = firstRows.Length;
		// The column count comes from the first row only. Later rows are assumed to be at least
		// that wide.
		int columnCount = ((System.Array)firstRows.GetValue(0)).Length;
		double[] first = new double[rowCount * columnCount];
		for (int row = 0; row < rowCount; row++) {
			System.Array items = (System.Array)firstRows.GetValue(row);
			for (int column = 0; column < columnCount; column++) {
				object item = items.GetValue(column);
				// Null cells are skipped, so they stay 0 in the flattened array.
				if (item == null)
					continue;
				switch (System.Type.GetTypeCode(item.GetType())) {
					case System.TypeCode.Double:
						// Flattening is row-major. For example, in a 2x3 array the item at row 1,
						// column 2 goes to index 1*3+2 = 5.
						first[row * columnCount + column] = (double)item;
						break;
					case System.TypeCode.DateTime:
						first[row * columnCount + column] = FormatDetector.ToSerialDate((System.DateTime)item, Context.Document().xip());
						break;
					// Any value that is not a number or a date, including text, aborts with the
					// Number error.
					default:
						return ErrorValue2.Number;
				}
			}
		}

		System.Array secondRows = (System.Array)secondValue;
		// Shape is checked by row count and first-row width, so both arrays flatten to the same
		// length.
		if (secondRows.Length != rowCount)
			return ErrorValue2.Value;
		if (((System.Array)secondRows.GetValue(0)).Length != columnCount)
			return ErrorValue2.Value;

		double[] second = new double[first.Length];
		for (int row = 0; row < rowCount; row++) {
			System.Array items = (System.Array)secondRows.GetValue(row);
			for (int column = 0; column < columnCount; column++) {
				object item = items.GetValue(column);
				if (item == null)
					continue;
				switch (System.Type.GetTypeCode(item.GetType())) {
					case System.TypeCode.Double:
						second[row * columnCount + column] = (double)item;
						break;
					case System.TypeCode.DateTime:
						second[row * columnCount + column] = FormatDetector.ToSerialDate((System.DateTime)item, Context.Document().xip());
						break;
					default:
						return ErrorValue2.Number;
				}
			}
		}

		ArrayCalculator calculator = new ArrayCalculator();
		return calculator.CalculateYield(first, second, guess);
	}

	/// <summary>
	/// Converts the rate, the amounts and the dates to doubles and passes them to
	/// XirrNetPresentValue. A conversion that does not yield a double is returned as it is.
	/// </summary>
	private object EvaluateSeriesFunction(DocumentNode node, Cell cell) {
		object rateValue = FormulaHelper.ParseNumericText(EvaluateToken((DocumentNode)node.Children()[0], cell), Context.Document().xip());
		if (!(rateValue is double))
			return rateValue;

		double rate = (double)rateValue;

		object amountsValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
		object datesValue = EvaluateToken((DocumentNode)node.Children()[2], cell);
		System.Collections.ArrayList amounts = new System.Collections.ArrayList();
		System.Collections.ArrayList dates = new System.Collections.ArrayList();
		if (!(amountsValue is System.Array))
			return ErrorValue2.Value;

		System.Array amountRows = (System.Array)amountsValue;
		// With a dates array, both arrays must have the same number of rows (otherwise Value) and
		// the same first-row width (otherwise Number). Each pair of cells is then read in
		// row-major order.
		if (datesValue is System.Array) {
			System.Array dateRows = (System.Array)datesValue;
			if (amountRows.Length != dateRows.Length)
				return ErrorValue2.Value;
			System.Array firstAmounts = (System.Array)amountRows.GetValue(0);
			System.Array firstDates = (System.Array)dateRows.GetValue(0);
			if (firstAmounts.Length != firstDates.Length)
				return ErrorValue2.Number;

			for (int row = 0; row < amountRows.Length; row++) {
				System.Array amountItems = (System.Array)amountRows.GetValue(row);
				System.Array dateItems = (System.Array)dateRows.GetValue(row);
				for (int column = 0; column < amountItems.Length; column++) {
					object amount = amountItems.GetValue(column);
					// An empty amount or date gives the Number error instead of being treated as
					// zero.
					if (amount == null)
						return ErrorValue2.Number;
					amount = FormulaHelper.ParseNumericText(amount, Context.Document().xip());
					if (!(amount is double))
						return amount;
					amounts.Add(amount);

					object date = dateItems.GetValue(column);
					if (date == null)
						return ErrorValue2.Number;
					date = FormulaHelper.ParseNumericText(date, Context.Document().xip());
					if (!(date is double))
						return date;
					// Dates are floored to whole serial days, so a time-of-day fraction is
					// dropped. For example, 45000.75 becomes 45000.
					dates.Add(System.Math.Floor((double)date));
				}
			}
		} else {
			// With a scalar date, the amounts must be a single row. That date is not floored.
			object date = FormulaHelper.ParseNumericText(datesValue, Context.Document().xip());
			if (!(date is double))
				return date;
			dates.Add(date);

			if (amountRows.Length != 1)
				return ErrorValue2.Value;
			System.Array amountItems = (System.Array)amountRows.GetValue(0);
			// An amount is added only when that row holds exactly one item. A wider row leaves the
			// amounts list empty while the dates list holds one entry.
			if (amountItems.Length == 1) {
				object amount = FormulaHelper.ParseNumericText(amountItems.GetValue(0), Context.Document().xip());
				if (!(amount is double))
					return amount;
				amounts.Add(amount);
			}
		}

		return StatisticsFunctions.XirrNetPresentValue(rate, amounts, dates);
	}
}
