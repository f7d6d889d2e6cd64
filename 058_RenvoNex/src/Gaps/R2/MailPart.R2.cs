// IMailItem (= IMailMessage) asks a part for its header text encoding with GetEncoding(); MailPart keeps it as SubjectEncoding.
using System.Text;

internal partial class MailPart
{
	public Encoding GetEncoding()
	{
		return SubjectEncoding;
	}
}
