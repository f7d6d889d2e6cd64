// Written from its callers (LineWrapWriter, MessageHeaders, MailMessage2): the writer a MIME message is written to,
// headers first, then each part's content through a content stream.
using System;
using System.IO;
using RenvoNex.Outlook;

internal abstract class IMimeSink
{
	internal abstract void Close();

	internal abstract IAsyncResult BeginFlush(AsyncCallback callback, object state);

	internal abstract Stream EndFlush(IAsyncResult result);

	internal abstract Stream GetStream();

	internal abstract void WriteHeader(string name, string value);

	internal abstract void WriteHeaders(OutlookHeaderCollection headers);

	internal IAsyncResult BeginGetContentStream(AsyncCallback callback, object state)
	{
		return BeginFlush(callback, state);
	}

	internal Stream EndGetContentStream(IAsyncResult result)
	{
		return EndFlush(result);
	}

	internal Stream GetContentStream()
	{
		return GetStream();
	}
}
