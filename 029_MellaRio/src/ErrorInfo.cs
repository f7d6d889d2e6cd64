/// <summary>
/// Carries a diagnostic event of a given EventKind, built through static factories that set the
/// inherited text, kind and source plus a separate detail string. Its own Text hides the inherited
/// one, so code holding an ErrorInfo reference reads the detail string, while code holding a
/// DataEventArgs reads the main text.
/// </summary>
internal class ErrorInfo : DataEventArgs
{
	private int code;

	private string detailText;

	internal ErrorInfo(string text, EventKind kind)
		: base(text, kind)
	{
	}

	internal ErrorInfo()
	{
	}

	internal static ErrorInfo CreateMessage(string text, ArchiveEntry source, string detail)
	{
		ErrorInfo info = new ErrorInfo();
		((DataEventArgs)info).Text = text;
		info.Kind = EventKind.Message;
		info.Source = source;
		info.detailText = detail;
		return info;
	}

	internal static ErrorInfo CreateWarning(string text, ArchiveEntry source, string detail)
	{
		ErrorInfo info = new ErrorInfo();
		((DataEventArgs)info).Text = text;
		info.Kind = EventKind.Warning;
		info.Source = source;
		info.detailText = detail;
		return info;
	}

	internal static ErrorInfo CreateInfo(string text, ArchiveEntry source, string detail)
	{
		ErrorInfo info = new ErrorInfo();
		((DataEventArgs)info).Text = text;
		info.Kind = EventKind.Info;
		info.Source = source;
		info.detailText = detail;
		return info;
	}

	internal static ErrorInfo CreateNote(string text, string detail)
	{
		ErrorInfo obj = new ErrorInfo(text, EventKind.Note)
		{
			detailText = detail
		};
		return obj;
	}

	internal static ErrorInfo CreateDetail(string text, string detail)
	{
		ErrorInfo obj = new ErrorInfo(text, EventKind.Detail)
		{
			detailText = detail
		};
		return obj;
	}

	/// <summary>
	/// Range events set no detail, so Text read through an ErrorInfo reference is null for them.
	/// </summary>
	internal static ErrorInfo CreateWithRange(string text, ArchiveEntry source, long startOffset, long endOffset)
	{
		ErrorInfo info = new ErrorInfo(text, EventKind.Range);
		((DataEventArgs)info).Text = text;
		info.Source = source;
		info.StartOffset = startOffset;
		info.EndOffset = endOffset;
		return info;
	}

	public int Code
	{
		get
		{
			return code;
		}
	}

	public new string Text
	{
		get
		{
			return detailText;
		}
	}
}
