// Member of MimeBodyPart that its callers use and no copy of this class declares (GetContentText; EmailMessage.6 calls the
// same member ContentEncoding() on its part): the content's charset from the Content-Type charset parameter, null when
// none is named or it is unknown (as BasePart.ContentEncoding, the other rendering's part).
using System;
using System.Text;

internal partial class MimeBodyPart
{
	internal Encoding ContentEncoding()
	{
		var contentType = this.ContentType;
		if (contentType == null || string.IsNullOrEmpty(contentType.CharSet))
			return null;
		try
		{
			return Encoding.GetEncoding(contentType.CharSet);
		}
		catch (ArgumentException)
		{
			return null;
		}
	}
}
