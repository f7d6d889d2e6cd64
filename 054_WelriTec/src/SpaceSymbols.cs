// Text pieces the docx reader puts back when collecting a field code's text (escaped angle brackets, tab).
internal static class SpaceSymbols
{
	internal const string EscapedLessThan = "&lt;";
	internal const string EscapedGreaterThan = "&gt;";
	internal const string Tab = "\t";
}
