// Written from its callers (FormulaEvaluator3.YearFrac.cs: the argument-count errors of the date functions, built as
// message + sheet name + message + cell address like their siblings'): a message holder held by no folder; its text is
// unknown, so "" like the project's other missing holder fields (ExceptionMessages.ValueCanNorBeNull).
internal static class Culture1
{
	internal const string CalculateFunction = "";
}
