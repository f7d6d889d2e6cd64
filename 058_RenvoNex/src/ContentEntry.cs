// Written from its callers (MailMessage2): a resource linked into an HTML view (an image, say), known by its
// Content-ID and, for a file, its Content-Location.
using System;

internal class ContentEntry : MimeEntity2
{
	internal ContentEntry()
	{
	}

	internal ContentEntry(BasePart part) : base(part)
	{
	}

	// The resource's bytes with or without its media type (MessageConverter: the RTF images and OLE objects of a .msg body).
	internal ContentEntry(System.IO.Stream stream) : base(stream)
	{
	}

	internal ContentEntry(System.IO.Stream stream, string mediaType) : base(stream, mediaType)
	{
	}

	internal ContentEntry(System.IO.Stream stream, RenvoNex.ContentType contentType) : base(stream, contentType)
	{
	}

	/// <summary>
	/// The Content-Location the resource is known by in the HTML, or null.
	/// </summary>
	internal Uri ContentLink()
	{
		return zd();
	}

	internal Uri GetContentLink()
	{
		return zd();
	}

	internal void SetContentLink(Uri value)
	{
		ze(value);
	}

	internal string GetId()
	{
		return GetContentId();
	}
}
