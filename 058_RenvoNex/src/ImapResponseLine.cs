/*
 * Carries one IMAP response line: its text, tag, tag type and status, plus an optional detail and
 * trailer. ToString and BuildLine join the parts the same way. Message returns only Text, so
 * callers such as the capability parser never see the detail.
 */
using RenvoNex.Implementation.Imap;

/// <summary>
/// As a struct, values are copied on assignment, so calling SetDetail or SetTrailer on a copy, such
/// as an array element read into a local, leaves the original unchanged.
/// </summary>
internal struct ImapResponseLine
{
	internal string Text;

	private ImapStatusCode status;

	private string detail;

	private string tag;

	private string trailer;

	private CommandTagType tagType;

	internal ImapResponseLine(string lineTag, CommandTagType lineTagType, ImapStatusCode lineStatus, string text)
	{
		tag = lineTag;
		tagType = lineTagType;
		status = lineStatus;
		Text = text;
		detail = null;
		trailer = null;
	}

	internal ImapResponseLine(string lineTag, CommandTagType lineTagType, ImapStatusCode lineStatus, string text, string lineDetail)
	{
		tag = lineTag;
		tagType = lineTagType;
		status = lineStatus;
		Text = text;
		detail = lineDetail;
		trailer = null;
	}

	internal ImapResponseLine(string lineTag, CommandTagType lineTagType, ImapStatusCode lineStatus, string text, string lineDetail, string lineTrailer)
	{
		tag = lineTag;
		tagType = lineTagType;
		status = lineStatus;
		Text = text;
		detail = lineDetail;
		trailer = lineTrailer;
	}

	internal string Message()
	{
		return Text;
	}

	internal ImapStatusCode Status()
	{
		return status;
	}

	internal string Tag()
	{
		return tag;
	}

	internal CommandTagType TagType()
	{
		return tagType;
	}

	internal string Detail()
	{
		return detail;
	}

	internal void SetDetail(string value)
	{
		detail = value;
	}

	internal string Trailer()
	{
		return trailer;
	}

	internal void SetTrailer(string value)
	{
		trailer = value;
	}

	internal ImapTokenReader BuildLine()
	{
		string value;
		// The trailer is used only with a non-empty detail: Text "A", detail "B" and trailer ")"
		// give "A\r\nB)".
		if (!string.IsNullOrEmpty(detail))
		{
			value = string.Format("{0}\r\n{1}{2}", Text, detail, trailer);
		}
		else
		{
			value = Text;
		}
		return new ImapTokenReader(value);
	}

	public override string ToString()
	{
		if (!string.IsNullOrEmpty(detail))
		{
			return string.Format("{0}\r\n{1}{2}", Text, detail, trailer);
		}
		return Text;
	}
}
