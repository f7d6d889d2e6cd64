// Written from its caller (SmtpSession.ParseEhloResponse, through SmtpCommands.ConnectionFactory): one line of a
// server reply, its code and its text (twin SmtpResponse of the left-out MailSession rendering: ygk/ygj).
internal class Record
{
	private ReplyCode statusCode;
	private string text;

	internal Record(ReplyCode statusCode, string text)
	{
		this.statusCode = statusCode;
		this.text = text;
	}

	internal ReplyCode yfq()
	{
		return statusCode;
	}

	internal string yfp()
	{
		return text;
	}
}
