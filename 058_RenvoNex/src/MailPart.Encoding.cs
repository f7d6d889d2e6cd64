// IMailItem (= IMailMessage) asks a part for its header text encoding with GetEncoding(); MailPart keeps it as SubjectEncoding.
using System.Text;

internal partial class MailPart
{
	public Encoding GetEncoding()
	{
		return SubjectEncoding;
	}

	// Attachment4's text-body setters (RenvoNex.6.cs) give the part the body's encoding right after putting the same
	// charset on its Content-Type: the part's one encoding, the one its header words are written in (GetEncoding).
	internal void SetEncoding(Encoding encoding)
	{
		SubjectEncoding = encoding;
	}
}
