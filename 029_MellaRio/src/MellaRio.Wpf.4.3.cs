internal partial class FormulaEvaluator3 {
	/// <summary>
	/// Fits the positive y values in log space. The first argument is flattened row by row and the
	/// natural log is taken of each entry. The logs are passed with the x table to
	/// ArrayHelper2.wui. Each entry of the first result row is then exponentiated back. A null
	/// first argument, or one that is not an array, yields null.
	/// </summary>
	private object EvaluateElementwiseMath(SpreadsheetNode node, EvaluationContext2 context) {
		double[][] knownX = null;
		SpreadsheetNode child = (SpreadsheetNode)node.Children()[0];
		object knownYValue = ahxo(child, context);
		if (knownYValue == null)
			return null;
		if (!(knownYValue is System.Array))
			return null;
		double[][] knownYRows = ValueConverter.lho(knownYValue, Context2.ahgo().abzi());
		double[] row = knownYRows[0];
		int rowCount = knownYRows.Length;
		int columnCount = row.Length;
		// The row width comes from the first row only. Entry (rowIndex, column) lands at rowIndex
		// * columnCount + column. For example, in a 2×2 input the cell in row 1, column 0 goes to
		// index 2.
		double[] knownY = new double[rowCount * columnCount];
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
			row = knownYRows[rowIndex];
			for (int column = 0; column < columnCount; column++)
				knownY[rowIndex * columnCount + column] = row[column];
		}
		// Math.Log gives NaN or negative infinity for values at or below zero. A Num error is
		// therefore returned before any fit is attempted.
		for (int index = 0; index < knownY.Length; index++) {
			if (knownY[index] <= 0d)
				return ErrorValue3.Num;
			knownY[index] = System.Math.Log(knownY[index]);
		}
		if (node.Children().Count > 1) {
			child = (SpreadsheetNode)node.Children()[1];
			knownX = ValueConverter.lho(ahxo(child, context), Context2.ahgo().abzi());
		}
		// With no usable x values, x defaults to the sequence 1..n as one-element rows. For
		// example, four y values give x rows [1], [2], [3], [4].
		if (knownX == null || knownX.Length == 0) {
			knownX = new double[knownY.Length][];
			for (int index = 0; index < knownY.Length; index++) {
				knownX[index] = new double[1];
				knownX[index][0] = index + 1;
			}
		}
		else if (knownX.Length == 1 && knownX[0].Length == knownY.Length)
			knownX = ArrayHelper2.wum(knownX);
		// A single x row whose length equals the y count was passed through ArrayHelper2.wum
		// first. Other shapes reach wui unchanged.
		object[][] result = ArrayHelper2.wui(knownY, knownX);
		// This undoes the logarithm for the values in the first row only. The other rows keep
		// wui's values.
		for (int column = 0; column < result[0].Length; column++)
			result[0][column] = System.Math.Exp((double)result[0][column]);
		// Rows 2 to 4, from column 2 onward, are overwritten with the string from CellsColor.b.
		// This requires wui to return at least five rows.
		for (int rowIndex = 2; rowIndex < 5; rowIndex++) {
			object[] resultRow = result[rowIndex];
			for (int column = 2; column < resultRow.Length; column++)
				resultRow[column] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5);
		}
		return result;
	}
	/// <summary>
	/// Reads two numeric arrays and a lower bound. The child count picks the routine: three
	/// children call ContingencyStatistic, while a fourth child supplies an upper bound for
	/// KolmogorovSmirnovSup. A null array argument yields null, and any ErrorValue3 from a
	/// conversion is returned as is.
	/// </summary>
	private object EvaluateOptionalArguments(SpreadsheetNode node, EvaluationContext2 context) {
		double[] first, second;
		double lower;
		object value = ahxo((SpreadsheetNode)node.Children()[0], context);
		if (value == null)
			return null;
		// An ErrorValue3 from lhn is passed straight back. Any other result is cast to double[].
		object firstValue = ValueConverter.lhn(value, context, Context2.ahgo().abzi(), true);
		if (firstValue is ErrorValue3)
			return firstValue;
		first = (double[])firstValue;
		value = ahxo((SpreadsheetNode)node.Children()[1], context);
		if (value == null)
			return null;
		object secondValue = ValueConverter.lhn(value, context, Context2.ahgo().abzi(), true);
		if (secondValue is ErrorValue3)
			return secondValue;
		second = (double[])secondValue;
		object lowerValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
		if (lowerValue is ErrorValue3)
			return lowerValue;
		lower = (double)lowerValue;
		if (node.Children().Count <= 3)
			return StatisticalDistributions.ContingencyStatistic(first, second, lower);
		object upperValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[3], context), Context2.ahgo().abzi());
		if (upperValue is ErrorValue3)
			return upperValue;
		double upper = (double)upperValue;
		return StatisticalDistributions.KolmogorovSmirnovSup(first, second, lower, upper);
	}
	/// <summary>
	/// The evaluated value goes to FindMostFrequent with no null or error check here.
	/// </summary>
	private object EvaluateSingleArgument(SpreadsheetNode node, EvaluationContext2 context) {
		object value = ahxo((SpreadsheetNode)node.Children()[0], context);
		return FrequentItemFinder.FindMostFrequent(value);
	}
	/// <summary>
	/// Returns the UTF-16 code of the first character of the value's text; for example, "Abc" gives
	/// 65. Null and empty text give a Value error, and error values are passed through.
	/// </summary>
	private object EvaluateTextToNumber(SpreadsheetNode node, EvaluationContext2 context) {
		object value = ahxo((SpreadsheetNode)node.Children()[0], context);
		if (value == null)
			return ErrorValue3.Value;
		if (value is ErrorValue3)
			return value;
		string text = value.ToString();
		if (text.Length == 0)
			return ErrorValue3.Value;
		return (double)text[0];
	}
	/// <summary>
	/// The raw evaluated value is handed to NumericFunctions.arte without any checks.
	/// </summary>
	private object EvaluateUnaryNumeric(SpreadsheetNode node, EvaluationContext2 context) {
		object value = ahxo((SpreadsheetNode)node.Children()[0], context);
		return NumericFunctions.arte(value);
	}
	/// <summary>
	/// Reads two numeric arrays and two integer options, then calls LookupFunctions.aajd. tails
	/// must be 1 or 2 and type must be 1, 2 or 3. Anything else gives a Num error. Null arrays give
	/// null.
	/// </summary>
	private object EvaluateIndexedLookup(SpreadsheetNode node, EvaluationContext2 context) {
		double[] first, second;
		object tailsValue;
		int tails;
		object typeValue;
		int type;
		object value = ahxo((SpreadsheetNode)node.Children()[0], context);
		if (value == null)
			return null;
		value = ValueConverter.lhn(value, context, Context2.ahgo().abzi(), true);
		if (value is ErrorValue3)
			return value;
		first = (double[])value;
		value = ahxo((SpreadsheetNode)node.Children()[1], context);
		if (value == null)
			return null;
		value = ValueConverter.lhn(value, context, Context2.ahgo().abzi(), true);
		if (value is ErrorValue3)
			return value;
		second = (double[])value;
		tailsValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[2], context), Context2.ahgo().abzi());
		if (tailsValue is ErrorValue3)
			return tailsValue;
		// The value is converted with NumberConverter.aown and cast to int before the range check.
		tails = (int)NumberConverter.aown(tailsValue);
		if (tails != 1 && tails != 2)
			return ErrorValue3.Num;
		typeValue = ValueConverter.lhl(ahxo((SpreadsheetNode)node.Children()[3], context), Context2.ahgo().abzi());
		if (typeValue is ErrorValue3)
			return typeValue;
		type = (int)NumberConverter.aown(typeValue);
		switch (type) {
		case 1:
		case 2:
		case 3:
			return LookupFunctions.aajd(first, second, tails, type);
		default:
			break;
		}
		return ErrorValue3.Num;
	}
	/// <summary>
	/// Evaluates the first argumentCount children and converts each with lhp, returning the first
	/// ErrorValue3 met. It then compares the node label with strings from CellsColor.b in order,
	/// and the first match picks the operation. No match, or a null label, gives null.
	/// </summary>
	private object EvaluateArrayArguments(SpreadsheetNode node, EvaluationContext2 context, int argumentCount) {
		object[] arguments = new object[argumentCount];
		for (int index = 0; index < argumentCount; index++) {
			SpreadsheetNode child = (SpreadsheetNode)node.Children()[index];
			object value = ahxo(child, context);
			value = ValueConverter.lhp(value, Context2.ahgo().abzi());
			if (value != null && value is ErrorValue3)
				return value;
			arguments[index] = value;
		}
		// The casts assume lhp produced double[][] for every argument that is not an error.
		double[][] matrix = (double[][])arguments[0];
		double[][] secondMatrix = null;
		if (argumentCount > 1)
			secondMatrix = (double[][])arguments[1];
		string label = node.Label();
		if (label == null)
			return null;
		if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5))
			return StatisticalDistributions.ChiSquareTest(matrix, secondMatrix);
		if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5)) {
			if (matrix == null)
				return null;
			// Only a square matrix is accepted, meaning its row count equals the length of its
			// first row. Otherwise a Value error is returned.
			if (matrix.Length == matrix[0].Length)
				return ArrayHelper2.wuj(matrix);
			return ErrorValue3.Value;
		}
		if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5))
			return ValueConverter.lhn(ArrayHelper2.wul(matrix));
		if (label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5)) {
			// The first row's length must equal the second matrix's row count. For example, 2×3
			// with 3×4 passes, but 2×3 with 2×3 gives a Value error.
			if (matrix[0].Length == secondMatrix.Length)
				return ValueConverter.lhn(ArrayHelper2.wuj(matrix, secondMatrix));
			return ErrorValue3.Value;
		}
		return null;
	}
	/// <summary>
	/// Same flattening as the log fit but without the logarithm, and an error as the first argument
	/// is returned. The second child gives x and a fourth child may give a bool statistics flag.
	/// Depending on context and that flag, it returns the whole wui table or only its first row as
	/// a column.
	/// </summary>
	private object EvaluateGroupedArray(SpreadsheetNode node, EvaluationContext2 context) {
		double[][] knownX = null;
		SpreadsheetNode child = (SpreadsheetNode)node.Children()[0];
		object knownYValue = ahxo(child, context);
		if (knownYValue == null)
			return null;
		if (knownYValue is ErrorValue3)
			return knownYValue;
		if (!(knownYValue is System.Array))
			return null;
		double[][] knownYRows = ValueConverter.lho(knownYValue, Context2.ahgo().abzi());
		double[] row = knownYRows[0];
		int rowCount = knownYRows.Length;
		int columnCount = row.Length;
		double[] knownY = new double[rowCount * columnCount];
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {
			row = knownYRows[rowIndex];
			for (int column = 0; column < columnCount; column++)
				knownY[rowIndex * columnCount + column] = row[column];
		}
		// An error in the x argument is returned before anything else. The third child is not read
		// here.
		object knownXValue = null;
		if (node.Children().Count > 1) {
			child = (SpreadsheetNode)node.Children()[1];
			knownXValue = ahxo(child, context);
			if (knownXValue != null && knownXValue is ErrorValue3)
				return knownXValue;
		}
		bool includeStatistics = false;
		if (node.Children().Count > 3) {
			child = (SpreadsheetNode)node.Children()[3];
			object statisticsValue = ahxo(child, context);
			// Only a bool value sets the flag. Any other type leaves it false.
			if (statisticsValue != null && statisticsValue is bool)
				includeStatistics = (bool)statisticsValue;
		}
		if (knownXValue != null)
			knownX = ValueConverter.lho(knownXValue, Context2.ahgo().abzi());
		if (knownX == null || knownX.Length == 0) {
			knownX = new double[knownY.Length][];
			for (int index = 0; index < knownY.Length; index++) {
				knownX[index] = new double[1];
				knownX[index][0] = index + 1;
			}
		}
		else if (knownX.Length != knownY.Length) {
			// An x table whose row count differs from the y count is accepted only if its first
			// row holds one value per y. It is then passed through wum. For example, three y
			// values with x [[1,2,3]] pass, but x [[1,2],[3,4]] gives a Ref error.
			if (knownX[0].Length != knownY.Length)
				return ErrorValue3.Ref;
			knownX = ArrayHelper2.wum(knownX);
		}
		object[][] result = ArrayHelper2.wui(knownY, knownX);
		// The full table is returned when there is no context, when context.lnf() is true, or when
		// statistics were requested. Rows 2 to 4 past column 1 are filled with a string from
		// CellsColor.b.
		if (context == null || context.lnf() || includeStatistics) {
			for (int rowIndex = 2; rowIndex < 5; rowIndex++) {
				object[] resultRow = result[rowIndex];
				for (int column = 2; column < resultRow.Length; column++)
					resultRow[column] = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17);
			}
			return result;
		}
		// Otherwise only the first result row is kept, reshaped into a column. For example, [a, b,
		// c] becomes [[a], [b], [c]].
		object[] coefficients = result[0];
		result = new object[coefficients.Length][];
		for (int index = 0; index < coefficients.Length; index++) {
			object[] cell = new object[1];
			cell[0] = coefficients[index];
			result[index] = cell;
		}
		return result;
	}
	/// <summary>
	/// A value that is not an array is returned unchanged. A double[][] goes to wum, and any other
	/// array is cast to object[][] for the wuj overload.
	/// </summary>
	private object EvaluateArrayOperand(SpreadsheetNode node, EvaluationContext2 context) {
		SpreadsheetNode child = (SpreadsheetNode)node.Children()[0];
		object value = ahxo(child, context);
		if (!(value is System.Array))
			return value;
		if (value is double[][])
			return ArrayHelper2.wum((double[][])value);
		return ArrayHelper2.wuj((object[][])value);
	}
}
