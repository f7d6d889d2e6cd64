// Written from its callers (MessageHeaders; implemented by MailMessage2, EncodingSettings, AttachmentPart):
// what a header set asks of the message it belongs to.
using System.Text;

internal interface IMailMessage
{
	/// <summary>
	/// The encoding for header text of the message that has none of its own.
	/// </summary>
	Encoding GetEncoding();
}
