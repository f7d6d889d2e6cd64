/*
 * Evaluates the operands of formula nodes for one cell and turns the results into text, numbers or
 * arrays for later functions. Each method reads operands by position from the node's pdj() list
 * and evaluates them through Evaluate against the same cell. Rejected input is reported by
 * returning an ErrorValue2, except for the argument count check in EvaluateOperandValue, which
 * throws. Date and number conversions all pass the book model's xga() setting, so a workbook gets
 * the same serial numbers in each method. FillReferenceValues instead fills three lists owned by
 * the caller, one entry per operand in each.
 */
using System;

using System.Collections;

using System.Text;

using System.Text.RegularExpressions;



internal partial class FormulaEvaluator3

{

	/// <summary>
	/// Appends one entry per operand to each of A_2, A_3 and A_4, so the three lists stay
	/// index-aligned: the evaluated value, the operand's text form, and a decoded format entry or
	/// null. A null operand list adds nothing.
	/// </summary>
	private void FillReferenceValues(FormulaNode2 A_0, Cell3 A_1, ArrayList A_2, ArrayList A_3, CellBuffer A_4)

	{

		if ((A_0.pdj() == null))

		{

			return;

		}



		int i = 0;



		while (i < A_0.pdj().Count)

		{

			FormulaNode2 opr = (FormulaNode2)A_0.pdj()[i];

			object obj1 = Evaluate(opr, A_1);



			// Error results go through ErrorConverter.vyi at the top level and inside arrays up to
			// two levels deep. Arrays are changed in place, so the array added below already holds
			// the converted errors.
			if (obj1 is ErrorValue2)

			{

				obj1 = ErrorConverter.vyi((ErrorValue2)obj1);

			}

			else if (obj1 is Array)

			{

				Array a = (Array)obj1;

				for (int j = 0; j < a.Length; j++)

				{

					object obj2 = a.GetValue(j);



					if (obj2 is ErrorValue2)

					{

						a.SetValue(ErrorConverter.vyi((ErrorValue2)obj2), j);

					}

					else if (obj2 is Array)

					{

						Array inner = (Array)obj2;

						for (int k = 0; k < inner.Length; k++)

						{

							object obj3 = inner.GetValue(k);



							if (obj3 is ErrorValue2)

								inner.SetValue(ErrorConverter.vyi((ErrorValue2)obj3), k);

						}

					}

				}

			}



			A_2.Add(obj1);

			StringBuilder builder = new StringBuilder();

			// Writes a text form of the operand into builder, built relative to A_1's row and
			// column.
			this.Context2.acym().rcy().amdi(builder, opr, A_1.GetRow(), A_1.GetColumn(), false);

			A_3.Add(builder.ToString());



			if ((opr.pdh() == null))

			{

				A_4.rlk((CellFormat4)null);

			}

			else

			{

				CellBuffer buffer = new CellBuffer();

				BinaryFieldCodec.ReadNamedEntries(opr.pdh(), 0, opr.pdh().Length - 1, A_1.GetRow(), A_1.GetColumn(), this.Context2.acym(), A_1.Workbook2(), buffer, false, null, A_1.Workbook2().aead().jsx());



				// A decode is kept only when it yields exactly one entry. Zero or several entries
				// record null, so A_4 still gets its one slot.
				if (buffer.Count == 1)

				{

					A_4.rlk(buffer[0]);

				}

				else

				{

					A_4.rlk((CellFormat4)null);

				}

			}



			i++;

		}

	}



	/// <summary>
	/// Formats the first operand as text, using the second operand as a number format pattern.
	/// Booleans become TRUE or FALSE without evaluating the pattern. Text that does not read as a
	/// number or a date is returned unchanged.
	/// </summary>
	private object EvaluateOperandValue(FormulaNode2 A_0, Cell3 A_1)

	{

		if (A_0.pdj() == null || A_0.pdj().Count != 2)

		{

			throw new RecordException(ErrorCode.WrongArgumentCount, "" + A_1.Workbook2().aead().jsx() + "" + A_1.Address());

		}



		object str = Evaluate((FormulaNode2)(A_0.pdj()[0]), A_1);



		// An empty first operand is formatted as the number 0.
		if (str == null)

		{

			str = 0d;

		}



		if (str is ErrorValue2)

		{

			return str;

		}



		bool isNumber = true;



		switch (Type.GetTypeCode(str.GetType()))

		{

			case TypeCode.Boolean:

				if ((bool)str)

				{

					return "TRUE";

				}



				return "FALSE";



			case TypeCode.Double:

				break;



			case TypeCode.DateTime:

				isNumber = false;

				break;



			case TypeCode.String:

				string text = (string)str;



				// Numeric-looking text is parsed to a double and date-looking text to a DateTime.
				// If parsing fails, the original text is returned unformatted.
				if (TextHelper.ayjt(text))

				{

					try

					{

						str = double.Parse(text);

					}

					catch

					{

						return str;

					}

				}

				else if (TextHelper.ayjq(text))

				{

					try

					{

						str = DateTime.Parse(text);

						isNumber = false;

					}

					catch

					{

						return str;

					}

				}

				else

				{

					return str;

				}

				break;



			default:

				return str.ToString();

		}



		object fmt = Evaluate((FormulaNode2)(A_0.pdj()[1]), A_1);



		// An empty pattern yields empty text. A boolean pattern gives ErrorValue2.Value, and a
		// numeric pattern is used through its ToString text.
		if (fmt == null)

		{

			return "";

		}



		if (fmt is ErrorValue2)

		{

			return fmt;

		}



		string format;



		switch (Type.GetTypeCode(fmt.GetType()))

		{

			case TypeCode.Boolean:

				return ErrorValue2.Value;



			case TypeCode.Double:

				format = fmt.ToString();

				break;



			case TypeCode.String:

				format = (string)fmt;

				break;



			default:

				return fmt.ToString();

		}



		// A number whose pattern matches NumberFormatter.abno is treated as a date serial.
		// Negative numbers give ErrorValue2.Value; other numbers become a DateTime and take the
		// date path below.
		if (isNumber && Regex.IsMatch(format, NumberFormatter.abno, RegexOptions.IgnoreCase))

		{

			if (format == "" || format == "")

			{

				// Truncates the number times 24 toward zero, e.g. 1.75 gives 42.
				return (double)(int)((double)str * 24d);

			}



			if ((double)str < 0)

			{

				return ErrorValue2.Value;

			}



			str = DateConverter.asia((double)str, this.Context2.BookModel().xga());

			isNumber = false;

		}



		if (isNumber)

		{

			return NumberFormatter.FormatNumberSection(format, (double)str, this.Context2.BookModel().xga(), false);

		}



		// Only the first section of a sectioned pattern is applied to dates.
		object[] fmtLst = NumberFormatter.SplitFormatSection(format, this.Context2.BookModel().xhi(), false);

		format = (string)fmtLst[0];



		return NumberFormatter.FormatDateSection(format, (DateTime)str, this.Context2.BookModel().xhi(), this.Context2.BookModel().xga());

	}



	/// <summary>
	/// Flattens two equally shaped two-dimensional operands into row-major double arrays and passes
	/// them to Solver.amei with a step that defaults to 0.1. All shape and type checks return
	/// ErrorValue2 codes before any solving starts.
	/// </summary>
	private object EvaluateMatrixFunction(FormulaNode2 A_0, Cell3 A_1)

	{

		object dReferenceLine = Evaluate((FormulaNode2)(A_0.pdj()[0]), A_1);

		object dValue = Evaluate((FormulaNode2)(A_0.pdj()[1]), A_1);

		double step = 0.1;



		// 3rd parameter exist

		if ((A_0.pdj().Count == 3))

		{

			object bug = Evaluate((FormulaNode2)(A_0.pdj()[2]), A_1);



			// A third operand that is not a double, including an error, leaves the step at 0.1.
			if (bug != null && Type.GetTypeCode(bug.GetType()) == TypeCode.Double)

			{

				step = (double)bug;

			}

		}



		if (dReferenceLine == null || dValue == null)

		{

			return ErrorValue2.NotAvailable;

		}



		// A scalar first operand passes its own error through. Otherwise the result is Reference
		// when the second operand is an array and NotAvailable when it is not.
		if (!(dReferenceLine is Array))

		{

			if (dReferenceLine is ErrorValue2)

			{

				return dReferenceLine;

			}



			if (dValue is Array)

			{

				return ErrorValue2.Reference;

			}



			return ErrorValue2.NotAvailable;

		}



		if (!(dValue is Array))

		{

			if (dValue is ErrorValue2)

			{

				return dValue;

			}



			return ErrorValue2.Reference;

		}



		Array referenceRows = (Array)dReferenceLine;

		int rowCount = referenceRows.Length;

		// The column count is taken from the first row only.
		int columnCount = ((Array)referenceRows.GetValue(0)).Length;

		double[] known = new double[rowCount * columnCount];



		for (int i = 0; i < rowCount; i++)

		{

			Array row = (Array)referenceRows.GetValue(i);



			for (int j = 0; j < columnCount; j++)

			{

				object obj = row.GetValue(j);



				// Empty cells stay 0. Cell (i, j) is stored at i * columnCount + j, so in a 2 x 3
				// range cell (1, 2) goes to index 5. Dates are stored as serial numbers, and any
				// other type gives ErrorValue2.Value.
				if (obj == null)

				{

					continue;

				}



				switch (Type.GetTypeCode(obj.GetType()))

				{

					case TypeCode.Double:

						known[i * columnCount + j] = (double)obj;

						break;



					case TypeCode.DateTime:

						known[i * columnCount + j] = DateConverter.asia((DateTime)obj, this.Context2.BookModel().xga());

						break;



					default:

						return ErrorValue2.Value;

				}

			}

		}



		Array valueRows = (Array)dValue;



		// The second range must match the first in row count and in first-row width, otherwise the
		// result is Reference.
		if (valueRows.Length != rowCount)

		{

			return ErrorValue2.Reference;

		}



		if (((Array)valueRows.GetValue(0)).Length != columnCount)

		{

			return ErrorValue2.Reference;

		}



		double[] values = new double[known.Length];



		for (int i = 0; i < rowCount; i++)

		{

			Array row = (Array)valueRows.GetValue(i);



			for (int j = 0; j < columnCount; j++)

			{

				object obj = row.GetValue(j);



				if (obj == null)

				{

					continue;

				}



				switch (Type.GetTypeCode(obj.GetType()))

				{

					case TypeCode.Double:

						values[i * columnCount + j] = (double)obj;

						break;



					case TypeCode.DateTime:

						values[i * columnCount + j] = DateConverter.asia((DateTime)obj, this.Context2.BookModel().xga());

						break;



					default:

						return ErrorValue2.Value;

				}

			}

		}



		Solver solver = new Solver();

		return solver.amei(known, values, step);

	}



	/// <summary>
	/// Converts the first operand to a number, then gathers numbers from the second and third
	/// operands into intervals and counts for ArrayFunction.rsw. If any conversion gives something
	/// other than a double, that value is returned as the result.
	/// </summary>
	private object EvaluateArrayOperands(FormulaNode2 A_0, Cell3 A_1)

	{

		object dUnits = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)(A_0.pdj()[0]), A_1), this.Context2.BookModel().xga());



		if (!(dUnits is double))

		{

			return dUnits;

		}



		double units = (double)dUnits;



		object dValues = Evaluate((FormulaNode2)(A_0.pdj()[1]), A_1);

		object count = Evaluate((FormulaNode2)(A_0.pdj()[2]), A_1);



		ArrayList intervals = new ArrayList();

		ArrayList counts = new ArrayList();



		if (!(dValues is Array))

		{

			return ErrorValue2.Reference;

		}



		Array dValuesArray = (Array)dValues;



		// With an array of counts, both ranges must match: differing row counts give Reference and
		// differing first-row widths give Value. Pairs are read in row order, empty cells give
		// Value, and counts are floored, e.g. 2.7 becomes 2.
		if ((count is Array))

		{

			Array countArray = (Array)count;



			if (dValuesArray.Length != countArray.Length)

			{

				return ErrorValue2.Reference;

			}



			if (((Array)dValuesArray.GetValue(0)).Length != ((Array)countArray.GetValue(0)).Length)

			{

				return ErrorValue2.Value;

			}



			for (int i = 0; i < dValuesArray.Length; i++)

			{

				Array valueRow = (Array)dValuesArray.GetValue(i);

				Array countRow = (Array)countArray.GetValue(i);



				for (int j = 0; j < valueRow.Length; j++)

				{

					object obj = valueRow.GetValue(j);



					if (obj == null)

					{

						return ErrorValue2.Value;

					}



					obj = CellValueHelpers.FormatCellText(obj, this.Context2.BookModel().xga());



					if (!(obj is double))

					{

						return obj;

					}



					intervals.Add(obj);



					object obj1 = countRow.GetValue(j);



					if (obj1 == null)

					{

						return ErrorValue2.Value;

					}



					obj1 = CellValueHelpers.FormatCellText(obj1, this.Context2.BookModel().xga());



					if (!(obj1 is double))

					{

						return obj1;

					}



					counts.Add(Math.Floor((double)obj1));

				}

			}



			return ArrayFunction.rsw(units, intervals, counts);

		}



		// With a single count, the value range must be exactly one row. Its value is taken only
		// when that row holds exactly one cell; otherwise intervals stays empty.
		object singleCount = CellValueHelpers.FormatCellText(count, this.Context2.BookModel().xga());



		if (!(singleCount is double))

		{

			return singleCount;

		}



		counts.Add(singleCount);



		if (dValuesArray.Length != 1)

		{

			return ErrorValue2.Reference;

		}



		Array firstRow = (Array)dValuesArray.GetValue(0);



		if (firstRow.Length == 1)

		{

			object obj = CellValueHelpers.FormatCellText(firstRow.GetValue(0), this.Context2.BookModel().xga());



			if (!(obj is double))

			{

				return obj;

			}



			intervals.Add(obj);

		}



		return ArrayFunction.rsw(units, intervals, counts);

	}

}
