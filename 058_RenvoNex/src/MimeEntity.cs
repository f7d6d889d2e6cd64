/*
 * Wraps Outlook headers as a MIME entity. It can tell whether its content type marks S/MIME
 * encrypted or signed content, and it closes its previous body stream whenever a new one is set.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using RenvoNex;
using RenvoNex.Outlook;

internal class MimeEntity : MimeBundle
{
	internal MimeEntity(OutlookHeaderCollection outlookHeaders)
	{
		if (outlookHeaders == null)
		{
			throw new ArgumentNullException("outlookHeaders");
		}

		this.outlookHeaders = outlookHeaders;
	}

	internal MimeEntity(OutlookHeaderCollection outlookHeaders, Collection<AsciiValidator> attachments)
		: base(outlookHeaders, attachments)
	{
	}

	public bool IsSecureMime()
	{
		ContentType contentType = GetContentType();
		// A missing content type counts as not secure, and the three media types are matched
		// ignoring case.
		return contentType != null && (contentType.MediaType.Equals("application/x-pkcs7-mime", StringComparison.OrdinalIgnoreCase) || contentType.MediaType.Equals("application/pkcs7-mime", StringComparison.OrdinalIgnoreCase) || contentType.MediaType.Equals("multipart/signed", StringComparison.OrdinalIgnoreCase));
	}

	internal void SetBodyStream(Stream value)
	{
		// Passing null closes and clears the current stream without storing a new one.
		if (this.bodyStream != null)
		{
			this.bodyStream.Close();
			this.bodyStream = null;
		}

		this.bodyStream = value;
	}
}
