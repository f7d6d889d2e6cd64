// Written from its caller (SmtpSession, the EHLO command, through SmtpCommands.ConnectionFactory; the eighth helper
// of SmtpCommands, as ConnectionIO (mvu/mvv) is in the left-out SmtpCommands.2 rendering): sends what is queued on the
// SMTP connection and reads a multi-line reply as one Record per line, at once or in the background.
using System;

internal class ConnectionFactory
{
	private delegate Record[] ReadLinesHandler(DataStream stream);

	internal ConnectionFactory()
	{
	}

	internal Record[] mva(DataStream stream)
	{
		string response;
		ReplyCode code = SmtpCommands.ReplyParser.uao(stream, out response);
		string[] lines = response.Split('\n');
		Record[] records = new Record[lines.Length];
		for (int i = 0; i < lines.Length; i++)
		{
			records[i] = new Record(code, lines[i]);
		}
		return records;
	}

	internal IAsyncResult mva(DataStream stream, AsyncCallback callback, object state)
	{
		ReadLinesHandler handler = new ReadLinesHandler(mva);
		return handler.BeginInvoke(stream, callback, state);
	}

	/// <summary>The result must come from the background overload; EndInvoke rethrows its error.</summary>
	internal Record[] mvb(IAsyncResult result)
	{
		ReadLinesHandler handler = (ReadLinesHandler)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
		return handler.EndInvoke(result);
	}
}
