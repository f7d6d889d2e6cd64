// Written from its caller (FormulaEvaluator3.YearFrac.cs: the function names EvaluateAddMonths tells apart, where the
// twin FormulaEvaluator7.EvaluateWeekday EvaluateEdate passes hidden strings): a number-keyed lookup of hidden strings whose table is in
// no folder (the referenced PDF library's Strings is internal to it); not written, it returns "" (as spr3167).
internal static class Strings
{
	internal static string DapperInj_MorghulHillside(int key)
	{
		return "";
	}
}
