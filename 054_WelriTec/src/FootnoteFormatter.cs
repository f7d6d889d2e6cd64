using WelriTec;
using WelriTec.Formatting;

internal class FootnoteFormatter
{
	private FootnoteFormatter()
	{
	}

	internal static void ApplyFootnoteProperties(ContextHolder context, FootnoteType footnoteType, FormatBase attributes, bool writeSeparators)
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
		AttributeSink writer = context.GetWriter();
		writer.WriteText(isEndnote ? "" : "");
		if (position != null)
		{
			writer.WriteString("format", AttributeConverter2.FormatFootnotePosition((FootnotePosition)position, false));
		}
		if (numberFormat != null)
		{
			writer.WriteString("numfmt", BorderTypeConverter.ToAttributeValue(BorderTypeConverter.ToNumberStyle((FootnoteNumberFormat)numberFormat)));
		}
		if (startAt != null)
		{
			writer.WriteIntIfDifferent("startat", (int)startAt, 1);
		}
		if (restartRule != null)
		{
			writer.WriteString("numrestart", AttributeConverter2.FormatFootnoteRestartRule((FootnoteRestartRule)restartRule, false));
		}
		if (writeSeparators)
		{
			WriteSeparator(context, isEndnote, isEndnote ? Direction.EndnoteSeparator : Direction.FootnoteSeparator);
			WriteSeparator(context, isEndnote, isEndnote ? Direction.EndnoteContinuationSeparator : Direction.FootnoteContinuationSeparator);
		}
		writer.EndLine();
	}

	private static void WriteSeparator(ContextHolder context, bool isEndnote, Direction separator)
	{
	}
}
