/*
 * The sender writes SmtpCommands.HeloCommand, the caller's argument and CRLF to a DataStream, then
 * reads one reply through SmtpCommands.ReplyParser. This can run synchronously, or as a Begin/End
 * pair where only the reply read is asynchronous. Any reply code other than 250 ends in a
 * ProtocolError.
 */
using System;

internal class CommandSender
{
	internal CommandSender()
	{
	}

	internal IAsyncResult BeginSendCommand(DataStream stream, string argument, AsyncCallback callback, object state)
	{
		WriteCommand(stream, argument);
		// The command bytes are already written when this returns. The caller must pass the result
		// to EndSendCommand to get the reply checked.
		return SmtpCommands.ReplyParser.uao(stream, callback, state);
	}

	private static void CheckResponse(ReplyCode replyCode, string response)
	{
		if (replyCode == (ReplyCode)250)
		{
			return;
		}
		// Non-250 codes below 400, for example 354, are reported as a protocol violation with the
		// raw response. Codes of 400 and above pass the code itself to ProtocolError.
		if ((int)replyCode < 400)
		{
			throw new ProtocolError("The server committed a protocol violation.", response);
		}
		throw new ProtocolError(replyCode, response, true);
	}

	internal void EndSendCommand(IAsyncResult asyncResult)
	{
		string response;
		ReplyCode replyCode = SmtpCommands.ReplyParser.uao(asyncResult, out response);
		CheckResponse(replyCode, response);
	}

	private static void WriteCommand(DataStream stream, string argument)
	{
		// While gym() reports true, this throws before any bytes reach the stream.
		if (stream.gym())
		{
			throw new InvalidOperationException("Data stream is not close.");
		}
		stream.gyk().xiz(SmtpCommands.HeloCommand);
		stream.gyk().xiz(argument);
		stream.gyk().xiz(SmtpCommands.CrLf);
	}

	internal void SendCommand(DataStream stream, string argument)
	{
		WriteCommand(stream, argument);
		string response;
		ReplyCode replyCode = SmtpCommands.ReplyParser.uao(stream, out response);
		CheckResponse(replyCode, response);
	}
}
