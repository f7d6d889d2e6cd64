/*
 * Writes the footnote or endnote section properties. Position, number format, start and restart
 * rule are read from the attribute collection by integer key. Nothing is written when all four are
 * absent and separators are not requested. Otherwise it opens a header named for the note type,
 * writes each value that is present, and then writes the separator and continuation separator when
 * asked.
 */
using WelriTec;
using WelriTec.Formatting;

internal static class FootnoteWriter
{
	/// <summary>
	/// Keys under which the attribute collection holds each footnote setting.
	/// </summary>
	private const int FormatKey = 1;
	private const int PositionKey = 2;
	private const int RestartKey = 3;
	private const int StartKey = 4;

	internal static void WriteFootnoteProperties(DocumentAdapter adapter, FootnoteType footnoteType, AttrCollection attributes, bool includeSeparators)
	{
		bool isEndnote = (footnoteType == FootnoteType.Endnote);

		var position = attributes.dbf(PositionKey);
		var format = attributes.dbf(FormatKey);
		var start = attributes.dbf(StartKey);
		var rule = attributes.dbf(RestartKey);

		if (position == null && format == null && start == null && rule == null && !includeSeparators)
			return;

		var writer = adapter.__n6f4b6612125fb3a0daecd279();

		writer.jha((isEndnote ? "_PR_EdnRotateHeader" : "_PR_FtnRotateHeader"));

		if (position != null)
			writer.WriteNonEmptyString("_PR_FtnTabbed", EnumNameMapper.hus((FootnotePosition)position, false));

		writer.WriteNonEmptyString("_PR_FtnNum", BorderTypeConverter.zmz((object)BorderTypeConverter.zmz((FootnoteNumberFormat)format)));

		// Passes 1 as the comparison value for the start number.
		if (start != null)
			writer.WriteIntIfDifferent("_PR_FtnStart", (int)start, 1);

		if (rule != null)
			writer.WriteNonEmptyString("_PR_FtnRestart", EnumNameMapper.hus((FootnoteRestartRule)rule, false));

		if (includeSeparators)
		{

			// The separator ids are chosen by note type, so endnotes get endnote separators.
			WriteSeparator(adapter, isEndnote, (isEndnote ? FootnoteId.EndnoteSeparator : FootnoteId.FootnoteSeparator));
			WriteSeparator(adapter, isEndnote, (isEndnote ? FootnoteId.EndnoteContinuationSeparator : FootnoteId.FootnoteContinuationSeparator));
		}

		writer.jhb();
	}



	private static void WriteSeparator(DocumentAdapter adapter, bool isEndnote, FootnoteId id)
	{
	}
}
