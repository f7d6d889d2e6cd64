/*
 * Copies an ImapResponse's kind, origin and keyword text, and for an Ok response with text, takes
 * the second number of an [APPENDUID a b] code as the uid.
 */
using System.Text.RegularExpressions;

internal struct AppendUidResponse
{
	private LoadStage mailbox;
	private ServiceOperation status;
	private string text;
	private string uid;

	internal AppendUidResponse(ImapResponse A_0)
	{
		this.status = A_0.Kind();
		this.mailbox = A_0.Origin();
		this.text = A_0.Keyword();
		// Stays empty unless the match below succeeds.
		this.uid = string.Empty;
		if (A_0.Kind() == ServiceOperation.Ok && A_0.Keyword() != null)
		{
			// For example, text containing [APPENDUID 12 345] gives uid 345, and only the first
			// match counts.
			Match match = Regex.Match(A_0.Keyword(), "\\[APPENDUID \\d* (?<uid>\\d*)\\]");
			if (match.Success)
			{
				this.uid = match.Groups["uid"].Value;
			}
		}
	}

	internal LoadStage Mailbox()
	{
		return this.mailbox;
	}

	internal ServiceOperation Status()
	{
		return this.status;
	}

	internal string Uid()
	{
		return this.uid;
	}

	internal string Text()
	{
		return this.text;
	}
}
