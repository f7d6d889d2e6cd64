/*
 * RequestSender does the same write-then-read exchange as CommandSender, but the caller supplies
 * the command bytes. It writes the command, the argument and CRLF, then reads one reply through
 * SmtpCommands.ReplyParser, and any code other than 250 raises ProtocolError.
 */
using System;

internal class RequestSender
{
	internal RequestSender()
	{
	}

	internal IAsyncResult BeginWriteRequest(DataStream stream, byte[] command, string argument, AsyncCallback callback, object state)
	{
		WriteRequest(stream, command, argument);
		// Only the reply read is asynchronous here. EndReadResponse must receive the returned
		// result so the reply gets checked.
		return SmtpCommands.ReplyParser.uao(stream, callback, state);
	}

	private static void CheckResponse(ReplyCode replyCode, string response)
	{
		if (replyCode == (ReplyCode)250)
		{
			return;
		}
		if ((int)replyCode < 400)
		{
			// Codes below 400 other than 250, such as 354, count as a protocol violation. Codes of
			// 400 and above pass the code itself to ProtocolError.
			throw new ProtocolError("The server committed a protocol violation.", response);
		}
		throw new ProtocolError(replyCode, response, true);
	}

	internal void EndReadResponse(IAsyncResult asyncResult)
	{
		string response;
		ReplyCode replyCode = SmtpCommands.ReplyParser.uao(asyncResult, out response);
		CheckResponse(replyCode, response);
	}

	private static void WriteRequest(DataStream stream, byte[] command, string argument)
	{
		// While gym() reports true, this throws before any bytes are written.
		if (stream.gym())
		{
			throw new InvalidOperationException("Data stream is not close.");
		}
		stream.gyk().xiz(command);
		stream.gyk().xiz(argument);
		stream.gyk().xiz(SmtpCommands.CrLf);
	}

	internal void SendRequest(DataStream stream, byte[] command, string argument)
	{
		WriteRequest(stream, command, argument);
		string response;
		ReplyCode replyCode = SmtpCommands.ReplyParser.uao(stream, out response);
		CheckResponse(replyCode, response);
	}
}
