/*
 * Expression error codes, with None at zero and ExceptionRaised last at six.
 */
namespace Spire.Spreadsheet.Grid
{
	internal enum ExpressionError
	{
		None,
		MissingRightQuote,
		MismatchedParentheses,
		CannotCompareDifferentTypes,
		UnknownOperator,
		NotAValidFormula,
		ExceptionRaised
	}
}
