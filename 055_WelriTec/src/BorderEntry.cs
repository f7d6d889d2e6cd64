/*
 * Immutable record of a row, a column, a CellAlign and content of any type, all set once by the
 * constructor and exposed read-only.
 */
using WelriTec.Documents.Converters.BinaryDoc.Tables;

internal class BorderEntry
{
	private readonly int row;

	private readonly int column;

	private readonly CellAlign alignment;

	/// <summary>
	/// Typed as object, so any value, null included, is stored without a check.
	/// </summary>
	private readonly object content;

	internal int Row => row;

	internal int Column => column;

	internal CellAlign Alignment => alignment;

	internal object Content => content;

	internal BorderEntry(int row, int column, CellAlign alignment, object content)
	{
		this.row = row;
		this.column = column;
		this.alignment = alignment;
		this.content = content;
	}
}
