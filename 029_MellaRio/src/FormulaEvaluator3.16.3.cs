/*
 * Four evaluators fold between 1 and 30 formula arguments into one largest or smallest number.
 * Each evaluates its arguments in order through EvaluateArgument, skips null results, returns the
 * first ErrorValue3 it meets, and walks array results as rows of cells. EvaluateValue and
 * EvaluateValueWithRange keep only doubles from arrays and judge booleans and strings by the first
 * payload byte of the argument node. EvaluateValueStrict and EvaluateValueBuffered instead pass
 * every value through ValueConverter.ToNumber and stop at the first ErrorValue3 it returns. Each
 * returns 0.0 when nothing was counted.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator3 {

	/// <summary>
	/// Keeps the largest counted value. While noValue is set, result still holds its 0.0 seed, so
	/// the first counted value replaces it even when negative: arguments -5 and -2 give -2, not 0.
	/// </summary>
	private object EvaluateValue(SpreadsheetNode node, EvaluationContext2 context) {
		// A wrong argument count throws instead of returning an error value, and the message
		// carries the sheet name and cell address of the formula.
		if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30) {
			throw new FormulaException3(ErrorCode.WrongArgumentCount, CellsColor.Decode("", 5) + context.GetCell().GetSheet().GetName() + CellsColor.Decode("", 5) + context.GetAddress());
		}

		double result = 0.0;
		bool noValue = true;
		double number;
		for (int index = 0; index < node.Children().Count; index++) {
			SpreadsheetNode argument = (SpreadsheetNode)node.Children()[index];
			object value = EvaluateArgument(argument, context);
			if (value == null) {
				continue;
			}
			if (value is ErrorValue3) {
				return value;
			}
			// Each element of an array result is cast to a row array, so a non-array element would
			// throw. Null rows are skipped, and only double cells count, so text or booleans
			// inside a range are ignored.
			if (value is Array) {
				Array rows = (Array)value;
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
					Array row = (Array)rows.GetValue(rowIndex);
					if (row == null) {
						continue;
					}
					for (int column = 0; column < row.Length; column++) {
						object item = row.GetValue(column);
						if (item is double) {
							number = (double)item;
							if (noValue || number > result) {
								result = number;
								noValue = false;
							}
						}
					}
				}
				continue;
			}

			switch (Type.GetTypeCode(value.GetType())) {
			case TypeCode.Boolean:
				// A boolean counts only when the argument node's first payload byte passes
				// IsCountedBooleanToken, with TRUE as 1 and FALSE as 0. FALSE followed by -3 gives
				// 0, because FALSE clears noValue and -3 is not larger.
				if (argument.Payload() != null && IsCountedBooleanToken(argument.Payload()[0])) {
					if ((bool)value) {
						if (noValue || result < 1.0) {
							result = 1.0;
						}
					} else if (result < 0.0) {
						result = 0.0;
					}
					noValue = false;
				}
				break;
			case TypeCode.Double:
				number = (double)value;
				if (noValue || number > result) {
					result = number;
					noValue = false;
				}
				break;
			case TypeCode.DateTime:
				// Dates become serial numbers under the workbook's date settings, so they compare
				// on the same scale as plain doubles.
				number = (double)DateConverter.ToSerialNumber((DateTime)value, Context2.GetWorkbook().GetDateSettings());
				if (noValue || number > result) {
					result = number;
					noValue = false;
				}
				break;
			case TypeCode.String:
				// A string whose argument node has 23 as its first payload byte makes the whole
				// call return ErrorValue3.Value; any other string is ignored.
				if (argument.Payload() != null && argument.Payload()[0] == 23) {
					return ErrorValue3.Value;
				}
				break;
			}
		}
		// noValue is still set only when no argument was counted, for example all nulls or only
		// ignored strings.
		return noValue ? 0.0 : result;
	}

	/// <summary>
	/// Mirrors EvaluateValue with every comparison reversed, so it keeps the smallest counted
	/// value.
	/// </summary>
	private object EvaluateValueWithRange(SpreadsheetNode node, EvaluationContext2 context) {
		if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30) {
			throw new FormulaException3(ErrorCode.WrongArgumentCount, CellsColor.Decode("", 2) + context.GetCell().GetSheet().GetName() + CellsColor.Decode("", 2) + context.GetAddress());
		}

		double result = 0.0;
		bool noValue = true;
		double number;
		for (int index = 0; index < node.Children().Count; index++) {
			SpreadsheetNode argument = (SpreadsheetNode)node.Children()[index];
			object value = EvaluateArgument(argument, context);
			if (value == null) {
				continue;
			}
			if (value is ErrorValue3) {
				return value;
			}
			if (value is Array) {
				Array rows = (Array)value;
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
					Array row = (Array)rows.GetValue(rowIndex);
					if (row == null) {
						continue;
					}
					for (int column = 0; column < row.Length; column++) {
						object item = row.GetValue(column);
						if (item is double) {
							number = (double)item;
							if (noValue || number < result) {
								result = number;
								noValue = false;
							}
						}
					}
				}
				continue;
			}

			switch (Type.GetTypeCode(value.GetType())) {
			case TypeCode.Boolean:
				if (argument.Payload() != null && IsCountedBooleanToken(argument.Payload()[0])) {
					if ((bool)value) {
						// TRUE lowers result to 1.0 only when result is above it, so 5 then TRUE
						// gives 1, while 0.5 then TRUE stays 0.5.
						if (noValue || result > 1.0) {
							result = 1.0;
						}
					} else if (result > 0.0) {
						result = 0.0;
					}
					noValue = false;
				}
				break;
			case TypeCode.Double:
				number = (double)value;
				if (noValue || number < result) {
					result = number;
					noValue = false;
				}
				break;
			case TypeCode.DateTime:
				number = (double)DateConverter.ToSerialNumber((DateTime)value, Context2.GetWorkbook().GetDateSettings());
				if (noValue || number < result) {
					result = number;
					noValue = false;
				}
				break;
			case TypeCode.String:
				if (argument.Payload() != null && argument.Payload()[0] == 23) {
					return ErrorValue3.Value;
				}
				break;
			}
		}
		return noValue ? 0.0 : result;
	}

	/// <summary>
	/// Follows the shape of EvaluateValue, but every value, array cells included, goes through
	/// ValueConverter.ToNumber. There is no payload check and no per-type switch, and any
	/// ErrorValue3 from the conversion ends the call without evaluating later arguments.
	/// </summary>
	private object EvaluateValueStrict(SpreadsheetNode node, EvaluationContext2 context) {
		if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30) {
			throw new FormulaException3(ErrorCode.WrongArgumentCount, CellsColor.Decode("", 0) + context.GetCell().GetSheet().GetName() + CellsColor.Decode("", 0) + context.GetAddress());
		}

		double result = 0.0;
		bool noValue = true;
		double number;
		for (int index = 0; index < node.Children().Count; index++) {
			SpreadsheetNode argument = (SpreadsheetNode)node.Children()[index];
			object value = EvaluateArgument(argument, context);
			if (value == null) {
				continue;
			}
			if (value is ErrorValue3) {
				return value;
			}
			if (value is Array) {
				Array rows = (Array)value;
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
					Array row = (Array)rows.GetValue(rowIndex);
					if (row == null) {
						continue;
					}
					for (int column = 0; column < row.Length; column++) {
						object item = ValueConverter.ToNumber(row.GetValue(column), Context2.GetWorkbook().GetDateSettings());
						if (item is ErrorValue3) {
							return item;
						}
						// Any non-error result of ToNumber is cast to double, so the conversion
						// must yield a double whenever it does not yield an ErrorValue3.
						number = (double)item;
						if (noValue || number > result) {
							result = number;
							noValue = false;
						}
					}
				}
				continue;
			}

			value = ValueConverter.ToNumber(value, Context2.GetWorkbook().GetDateSettings());
			if (value is ErrorValue3) {
				return value;
			}
			number = (double)value;
			if (noValue || number > result) {
				result = number;
				noValue = false;
			}
		}
		return noValue ? 0.0 : result;
	}

	/// <summary>
	/// Counterpart of EvaluateValueStrict that keeps the smallest converted value; arguments 4 and
	/// -1 give -1.
	/// </summary>
	private object EvaluateValueBuffered(SpreadsheetNode node, EvaluationContext2 context) {
		if (node.Children() == null || node.Children().Count == 0 || node.Children().Count > 30) {
			throw new FormulaException3(ErrorCode.WrongArgumentCount, CellsColor.Decode("", 1) + context.GetCell().GetSheet().GetName() + CellsColor.Decode("", 1) + context.GetAddress());
		}

		double result = 0.0;
		bool noValue = true;
		double number;
		for (int index = 0; index < node.Children().Count; index++) {
			SpreadsheetNode argument = (SpreadsheetNode)node.Children()[index];
			object value = EvaluateArgument(argument, context);
			if (value == null) {
				continue;
			}
			if (value is ErrorValue3) {
				return value;
			}
			if (value is Array) {
				Array rows = (Array)value;
				for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
					Array row = (Array)rows.GetValue(rowIndex);
					if (row == null) {
						continue;
					}
					for (int column = 0; column < row.Length; column++) {
						object item = ValueConverter.ToNumber(row.GetValue(column), Context2.GetWorkbook().GetDateSettings());
						if (item is ErrorValue3) {
							return item;
						}
						number = (double)item;
						if (noValue || number < result) {
							result = number;
							noValue = false;
						}
					}
				}
				continue;
			}

			value = ValueConverter.ToNumber(value, Context2.GetWorkbook().GetDateSettings());
			if (value is ErrorValue3) {
				return value;
			}
			number = (double)value;
			if (noValue || number < result) {
				result = number;
				noValue = false;
			}
		}
		return noValue ? 0.0 : result;
	}

	/// <summary>
	/// Returns true for bytes 9 through 14, 29, 33 and 34. Only EvaluateValue and
	/// EvaluateValueWithRange call it, to decide whether a boolean argument counts.
	/// </summary>
	private static bool IsCountedBooleanToken(byte token) {
		return (token >= 9 && token <= 14) || token == 29 || token == 33 || token == 34;
	}
}
