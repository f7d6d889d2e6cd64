/// <summary>
/// Wraps a severity mask, a document story and a message in an IssueRecord and passes it to an
/// IMessageHandler. Every entry point ends in Report or ReportFormatted, and both do nothing when
/// the handler is null.
/// </summary>
internal class IssueLogger
{
	private IssueLogger()
	{
	}

	internal static void Report(IMessageHandler handler, MaskFlags flags, DocumentStory story, string message)
	{
		if (handler != null)
		{
			handler.Handle(new IssueRecord(flags, story, message));
		}
	}

	internal static void ReportFormatted(IMessageHandler handler, MaskFlags flags, DocumentStory story, string format, params object[] args)
	{
		if (handler != null)
		{
			// Formatting runs only after the null check, so no text is built when there is no
			// handler. If args has too few elements for the placeholders, string.Format throws
			// FormatException.
			handler.Handle(new IssueRecord(flags, story, string.Format(format, args)));
		}
	}

	internal static void WarnFormatted(IMessageHandler handler, DocumentStory story, string format, params object[] args)
	{
		ReportFormatted(handler, MaskFlags.Option8, story, format, args);
	}

	internal static void Warn(IMessageHandler handler, string format, params object[] args)
	{
		ReportFormatted(handler, MaskFlags.Option8, DocumentStory.None, format, args);
	}

	internal static void InfoFormatted(IMessageHandler handler, DocumentStory story, string format, params object[] args)
	{
		ReportFormatted(handler, MaskFlags.Option1, story, format, args);
	}

	internal static void Info(IMessageHandler handler, string format, params object[] args)
	{
		ReportFormatted(handler, MaskFlags.Option1, DocumentStory.None, format, args);
	}
}
