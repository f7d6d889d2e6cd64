/*
 * Error display kinds numbered from 1, so the default zero names no member.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum ErrorType
	{
		Information = 1,
		ErrorMessage,
		Custom
	}
}
