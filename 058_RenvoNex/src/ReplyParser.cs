// Written from its callers (RequestSender, CommandSender, ProtocolSender, FtpCommandClient through SmtpCommands.ReplyParser):
// sends the command queued on the SMTP connection and reads the server's reply code and text, at once or in the background.
using System;

internal class ReplyParser
{
	private delegate ReplyCode ReadReplyHandler(DataStream stream, out string response);

	internal ReplyParser()
	{
	}

	internal ReplyCode uao(DataStream stream, out string response)
	{
		stream.Flush();
		return stream.ReadReply(out response);
	}

	internal IAsyncResult uao(DataStream stream, AsyncCallback callback, object state)
	{
		string response;
		ReadReplyHandler handler = new ReadReplyHandler(uao);
		return handler.BeginInvoke(stream, out response, callback, state);
	}

	/// <summary>The result must come from the background overload; EndInvoke rethrows its error.</summary>
	internal ReplyCode uao(IAsyncResult result, out string response)
	{
		ReadReplyHandler handler = (ReadReplyHandler)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
		return handler.EndInvoke(out response, result);
	}
}
