// Written from its callers (MailMessage2, Attachment3): the alternate views of a message, or the linked resources of a
// view; disposing the list disposes every item.
using System;
using System.Collections.ObjectModel;

internal sealed class DisposableItemList : Collection<MimeEntity2>, IDisposable
{
	public void Dispose()
	{
		foreach (MimeEntity2 item in this)
			item.Dispose();
		Clear();
	}
}
