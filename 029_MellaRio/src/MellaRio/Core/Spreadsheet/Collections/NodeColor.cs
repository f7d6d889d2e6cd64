/*
 * Two node colours, Red and Black, numbered 0 and 1.
 */
namespace MellaRio.Core.Spreadsheet.Collections
{
    public enum NodeColor
	{
		Red,
		Black
	}
}
