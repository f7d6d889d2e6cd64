// Gap written from its callers (MailMessage2): a resource linked into an HTML view (an image, say), known by its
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
