// Other names under which the formula functions call FormulaHelper's argument conversions (FormulaHelper.cs).
internal partial class ValueConverter
{
	// an argument as a number (text parsed, dates as serials), or the error value
	internal static object lhl(object value, bool useAlternateDates) => FormulaHelper.ParseNumericText(value, useAlternateDates);

	internal static object ToNumber(object value, bool useAlternateDates) => FormulaHelper.ParseNumericText(value, useAlternateDates);

	internal static object lhm(object value, bool useAlternateDates) => FormulaHelper.ToBooleanValue(value, useAlternateDates);

	internal static double[][] lho(object value, bool useAlternateDates) => FormulaHelper.ToDoubleMatrix(value, useAlternateDates);
}
