using WelriTec;
using WelriTec.Formatting;

internal class FootnoteFormatter
{
	private FootnoteFormatter()
	{
	}

	internal static void ApplyFootnoteProperties(IWriterContext context, FootnoteType footnoteType, FormatBase attributes, bool writeSeparators)
	{
		bool isEndnote = footnoteType == FootnoteType.Endnote;
		object position = attributes.FetchAttr(2);
		object numberFormat = attributes.FetchAttr(1);
		object startAt = attributes.FetchAttr(4);
		object restartRule = attributes.FetchAttr(3);
		if (position == null && numberFormat == null && startAt == null && restartRule == null && !writeSeparators)
		{
			return;
		}
		Utf8RtfWriter writer = context.ᜁ();
		writer.ᜊ(isEndnote ? "" : "");
		if (position != null)
		{
			writer.WriteText("format", AttributeConverter2.FormatFootnotePosition((FootnotePosition)position, false));
		}
		if (numberFormat != null)
		{
#if WELRITEC_UNSETTLED_BORDERTYPECONVERTER // BorderTypeConverter held nowhere (BorderMapper2 in SectionConverter, zmz/zmz in the out FootnoteWriter.3:30; value tables hidden in all)
			writer.WriteText("numfmt", BorderTypeConverter.ToAttributeValue(BorderTypeConverter.ToNumberStyle((FootnoteNumberFormat)numberFormat)));
#else
			throw new System.NotSupportedException("The footnote number format cannot be written to WordML: its value converter is not built.");
#endif
		}
		if (startAt != null)
		{
			writer.WriteIntIfDifferent("startat", (int)startAt, 1);
		}
		if (restartRule != null)
		{
			writer.WriteText("numrestart", AttributeConverter2.FormatFootnoteRestartRule((FootnoteRestartRule)restartRule, false));
		}
		if (writeSeparators)
		{
			WriteSeparator(context, isEndnote, isEndnote ? FootnoteSeparatorType.EndnoteSeparator : FootnoteSeparatorType.FootnoteSeparator);
			WriteSeparator(context, isEndnote, isEndnote ? FootnoteSeparatorType.EndnoteContinuation : FootnoteSeparatorType.FootnoteContinuation);
		}
		writer.ᜐ();
	}

	private static void WriteSeparator(IWriterContext context, bool isEndnote, FootnoteSeparatorType separator)
	{
	}
}
