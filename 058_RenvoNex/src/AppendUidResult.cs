/*
 * Copies a server response's status, kind and line text, and reads a UID from an APPENDUID code
 * only when the status is Ok; Uid stays empty otherwise or without a match.
 */
using System.Text.RegularExpressions;
internal struct AppendUidResult
{
	private ResponseStatus status;
	private ResponseKind kind;
	private string uid;
	private string text;
	internal AppendUidResult(ServerResponse response)
	{
		this.status = response.Status();
		this.kind = response.Kind();
		this.text = response.LineText();
		this.uid = string.Empty;
		if (response.Status() == ResponseStatus.Ok && response.LineText() != null)
		{
			// The first number is skipped and the second is captured, so "[APPENDUID 38505 3955]"
			// yields "3955".
			Match match = Regex.Match(response.LineText(), "\\[APPENDUID \\d* (?<uid>\\d*)\\]");
			if (match.Success)
			{
				this.uid = match.Groups["uid"].Value;
			}
		}
	}
	internal ResponseKind Status()
	{
		return this.kind;
	}
	internal ResponseStatus Kind()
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
