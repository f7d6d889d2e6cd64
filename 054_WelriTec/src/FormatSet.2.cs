/*
 * Bundles a paragraph format, a merge state and a row format into one value-type struct so they
 * travel together.
 */
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Formatting;

internal struct FormatSet
{
	internal ParagraphFormat ParagraphFormat;

	internal MergeState MergeState;

	internal RowFormat RowFormat;

	internal FormatSet(ParagraphFormat paragraphFormat, MergeState mergeState, RowFormat rowFormat)
	{
		ParagraphFormat = paragraphFormat;
		MergeState = mergeState;
		RowFormat = rowFormat;
	}
}
